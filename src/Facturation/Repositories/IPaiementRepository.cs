/*
 * Declares single and batch writes of invoice payments keyed by PaiementId, each answering with a
 * bool. It declares no reads; Program.cs reads payments back through Facture.Paiements.
 */
using Lordaren.LegacyV5.InterServices.Facturation.DataModels;
using Lordaren.LegacyV5.InterServices.Facturation.StrongIds;

namespace Lordaren.LegacyV5.InterServices.Facturation.Repositories;

/// <summary>
/// Payments of invoices.
/// </summary>
public interface IPaiementRepository
{
    Task<bool> InsertAsync(Paiement dataModel, CancellationToken cancellationToken = default);

    Task<bool> UpdateAsync(Paiement dataModel, CancellationToken cancellationToken = default);

    Task<bool> DeleteAsync(PaiementId id, CancellationToken cancellationToken = default);

    /// <summary>
    /// The batch gives one bool for all the payments, not one per payment.
    /// </summary>
    Task<bool> InsertManyAsync(IEnumerable<Paiement> dataModels, CancellationToken cancellationToken = default);

    Task<bool> UpdateManyAsync(IEnumerable<Paiement> dataModels, CancellationToken cancellationToken = default);

    Task<bool> DeleteManyAsync(IEnumerable<PaiementId> ids, CancellationToken cancellationToken = default);
}
