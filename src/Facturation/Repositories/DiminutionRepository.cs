/*
 * Offers batch insert, update and delete for invoice reductions kept in the legacy invoicing
 * table, each delegating to the matching internal method of BaseCrudRepository; the constructor
 * binds the repository to that table and database.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GallaTor.Data;
using GallaTor.Data.Repositories;
using GallaTor.Extensions;
using Lordaren.Core.Data;
using Lordaren.LegacyV5.InterServices.Facturation.DataModels;
using Lordaren.LegacyV5.InterServices.Facturation.Entities;
using Lordaren.LegacyV5.InterServices.Facturation.StrongIds;
using Lordaren.LegacyV5.InterServices.Facturation.ValueObjects;


namespace Lordaren.LegacyV5.InterServices.Facturation.Repositories;


public class DiminutionRepository : BaseCrudRepository<Diminution, DiminutionId, DiminutionEntity, DiminutionEntityKey>, IDiminutionRepository
{
    public DiminutionRepository(IRepositoryServicesAggregate services)
        : base(services, LordarenDatabases.InterServicesOld, "dbo.FAC_DIMINUTION")
    {

    }

    /// <summary>
    /// Each batch method returns the base class's boolean unchanged and passes the cancellation
    /// token through; how an empty sequence or a partial failure is reported is decided by that
    /// base method.
    /// </summary>
    public async Task<bool> InsertManyAsync(IEnumerable<Diminution> dataModels, CancellationToken cancellationToken = default)
    {
        return await this.InternalInsertManyAsync(dataModels, cancellationToken);
    }

    public async Task<bool> UpdateManyAsync(IEnumerable<Diminution> dataModels, CancellationToken cancellationToken = default)
    {
        return await this.InternalUpdateManyAsync(dataModels, cancellationToken);
    }

    public async Task<bool> DeleteManyAsync(IEnumerable<DiminutionId> ids, CancellationToken cancellationToken = default)
    {
        return await this.InternalDeleteManyAsync(ids, cancellationToken);
    }
}
