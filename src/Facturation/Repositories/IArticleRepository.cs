/*
 * Declares what a caller can do with invoice lines: read all of them or one by ArticleId, write
 * one, and write or delete many at once. Each write answers with a bool. InsertGetKeyAsync answers
 * with a nullable key, and the two GetDataModel methods with a nullable line.
 */
using Lordaren.LegacyV5.InterServices.Facturation.DataModels;
using Lordaren.LegacyV5.InterServices.Facturation.StrongIds;

namespace Lordaren.LegacyV5.InterServices.Facturation.Repositories;

/// <summary>
/// Invoice lines, read with their price graph and their invoice's date and type.
/// </summary>
public interface IArticleRepository
{
    Task<IReadOnlyCollection<Article>> GetAllAsync(CancellationToken cancellationToken = default);

    Task<Article?> GetByIdAsync(ArticleId id, CancellationToken cancellationToken = default);

    Task<bool> InsertAsync(Article dataModel, CancellationToken cancellationToken = default);

    Task<bool> UpdateAsync(Article dataModel, CancellationToken cancellationToken = default);

    Task<bool> DeleteAsync(ArticleId id, CancellationToken cancellationToken = default);

    Task<ArticleId?> InsertGetKeyAsync(Article dataModel, CancellationToken cancellationToken = default);

    /// <summary>
    /// The result is nullable, so a caller checks for null before using the line or its
    /// TarifArticle.
    /// </summary>
    Task<Article?> InsertGetDataModelAsync(Article dataModel, CancellationToken cancellationToken = default);

    Task<Article?> UpdateGetDataModelAsync(Article dataModel, CancellationToken cancellationToken = default);

    Task<bool> InsertManyAsync(IEnumerable<Article> dataModels, CancellationToken cancellationToken = default);

    Task<bool> UpdateManyAsync(IEnumerable<Article> dataModels, CancellationToken cancellationToken = default);

    Task<bool> DeleteManyAsync(IEnumerable<ArticleId> ids, CancellationToken cancellationToken = default);
}
