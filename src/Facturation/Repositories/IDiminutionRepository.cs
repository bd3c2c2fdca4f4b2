/*
 * Declares single and batch writes of invoice reductions keyed by DiminutionId, each answering
 * with a bool. It declares no reads, so reductions come back with their invoice, as Program.cs
 * reads them from Facture.Diminutions.
 */
using Lordaren.LegacyV5.InterServices.Facturation.DataModels;
using Lordaren.LegacyV5.InterServices.Facturation.StrongIds;

namespace Lordaren.LegacyV5.InterServices.Facturation.Repositories;

/// <summary>
/// Price reductions of invoices.
/// </summary>
public interface IDiminutionRepository
{
    Task<bool> InsertAsync(Diminution dataModel, CancellationToken cancellationToken = default);

    Task<bool> UpdateAsync(Diminution dataModel, CancellationToken cancellationToken = default);

    Task<bool> DeleteAsync(DiminutionId id, CancellationToken cancellationToken = default);

    /// <summary>
    /// One bool answers for the whole batch.
    /// </summary>
    Task<bool> InsertManyAsync(IEnumerable<Diminution> dataModels, CancellationToken cancellationToken = default);

    Task<bool> UpdateManyAsync(IEnumerable<Diminution> dataModels, CancellationToken cancellationToken = default);

    Task<bool> DeleteManyAsync(IEnumerable<DiminutionId> ids, CancellationToken cancellationToken = default);
}
