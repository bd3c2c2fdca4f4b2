/*
 * Declares reads and single writes of prices keyed by TarifArticleId, with no batch writes.
 * Program.cs inserts a price first with InsertGetKeyAsync and puts the returned key on an invoice
 * line as CdTarifArticle.
 */
using Lordaren.LegacyV5.InterServices.Facturation.DataModels;
using Lordaren.LegacyV5.InterServices.Facturation.StrongIds;

namespace Lordaren.LegacyV5.InterServices.Facturation.Repositories;

/// <summary>
/// Prices, read with their VAT sector and reference.
/// </summary>
public interface ITarifArticleRepository
{
    Task<IReadOnlyCollection<TarifArticle>> GetAllAsync(CancellationToken cancellationToken = default);

    Task<TarifArticle?> GetByIdAsync(TarifArticleId id, CancellationToken cancellationToken = default);

    Task<bool> InsertAsync(TarifArticle dataModel, CancellationToken cancellationToken = default);

    Task<bool> UpdateAsync(TarifArticle dataModel, CancellationToken cancellationToken = default);

    Task<bool> DeleteAsync(TarifArticleId id, CancellationToken cancellationToken = default);

    /// <summary>
    /// The nullable key fits Article.CdTarifArticle, which is nullable as well.
    /// </summary>
    Task<TarifArticleId?> InsertGetKeyAsync(TarifArticle dataModel, CancellationToken cancellationToken = default);

    Task<TarifArticle?> InsertGetDataModelAsync(TarifArticle dataModel, CancellationToken cancellationToken = default);

    Task<TarifArticle?> UpdateGetDataModelAsync(TarifArticle dataModel, CancellationToken cancellationToken = default);
}
