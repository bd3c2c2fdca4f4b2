/*
 * Stores payments in the dbo.FAC_PAIEMENT table of the InterServicesOld database and offers batch
 * insert, update and delete over Paiement models keyed by PaiementId. Each public method passes
 * its arguments straight to the matching Internal method of BaseCrudRepository and returns that
 * method's bool result.
 */
using System.Collections.Generic;
using System.Data.Common;
using System.Threading;
using System.Threading.Tasks;
using GallaTor.Data;
using GallaTor.Data.Repositories;
using GallaTor.Mapping;
using Lordaren.Core.Data;
using Lordaren.LegacyV5.InterServices.Facturation.DataModels;
using Lordaren.LegacyV5.InterServices.Facturation.Entities;
using Lordaren.LegacyV5.InterServices.Facturation.StrongIds;

namespace Lordaren.LegacyV5.InterServices.Facturation.Repositories;

public class PaiementRepository :
    BaseCrudRepository<Paiement, PaiementId, PaiementEntity, PaiementEntityKey>,
    IPaiementRepository
{
    /// <summary>
    /// The base class receives the services bundle, the target database and the schema-qualified
    /// table name.
    /// </summary>
    public PaiementRepository(IRepositoryServicesAggregate services) : base(services,
        LordarenDatabases.InterServicesOld, "dbo.FAC_PAIEMENT")
    {
    }

    /// <summary>
    /// ConfigureAwait(false) lets the continuation run off the caller's synchronization context,
    /// and the update and delete methods do the same.
    /// </summary>
    public async Task<bool> InsertManyAsync(IEnumerable<Paiement> dataModels, CancellationToken cancellationToken = default)
        => await InternalInsertManyAsync(dataModels, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);

    public async Task<bool> UpdateManyAsync(IEnumerable<Paiement> dataModels, CancellationToken cancellationToken = default)
        => await InternalUpdateManyAsync(dataModels, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);

    public async Task<bool> DeleteManyAsync(IEnumerable<PaiementId> ids, CancellationToken cancellationToken = default)
        => await InternalDeleteManyAsync(ids, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
}
