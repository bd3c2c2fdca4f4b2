/*
 * Declares reads, single writes and batch writes of invoices keyed by FactureId. Program.cs uses
 * InsertGetDataModelAsync to write an invoice with its Articles, Paiements and Diminutions and get
 * it back as read. It then takes the Id and children from that result.
 */
using Lordaren.LegacyV5.InterServices.Facturation.DataModels;
using Lordaren.LegacyV5.InterServices.Facturation.StrongIds;

namespace Lordaren.LegacyV5.InterServices.Facturation.Repositories;

/// <summary>
/// Invoices, written and read whole with their lines, payments and reductions.
/// </summary>
public interface IFactureRepository
{
    Task<IReadOnlyCollection<Facture>> GetAllAsync(CancellationToken cancellationToken = default);

    Task<Facture?> GetByIdAsync(FactureId id, CancellationToken cancellationToken = default);

    Task<bool> InsertAsync(Facture dataModel, CancellationToken cancellationToken = default);

    Task<bool> UpdateAsync(Facture dataModel, CancellationToken cancellationToken = default);

    Task<bool> DeleteAsync(FactureId id, CancellationToken cancellationToken = default);

    /// <summary>
    /// The key is nullable, as is the invoice from the two GetDataModel methods.
    /// </summary>
    Task<FactureId?> InsertGetKeyAsync(Facture dataModel, CancellationToken cancellationToken = default);

    /// <summary>
    /// Null stands for no invoice given back; Program.cs turns that into an
    /// InvalidOperationException.
    /// </summary>
    Task<Facture?> InsertGetDataModelAsync(Facture dataModel, CancellationToken cancellationToken = default);

    Task<Facture?> UpdateGetDataModelAsync(Facture dataModel, CancellationToken cancellationToken = default);

    Task<bool> InsertManyAsync(IEnumerable<Facture> dataModels, CancellationToken cancellationToken = default);

    Task<bool> UpdateManyAsync(IEnumerable<Facture> dataModels, CancellationToken cancellationToken = default);

    Task<bool> DeleteManyAsync(IEnumerable<FactureId> ids, CancellationToken cancellationToken = default);
}
