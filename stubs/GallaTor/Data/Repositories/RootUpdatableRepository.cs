// Stand-in for GallaTor, the maker's data framework: the repository of an aggregate, which
// declares its own writes and may read its whole graph.
using GallaTor.Domain.Entities;

namespace GallaTor.Data.Repositories;

public abstract class RootUpdatableRepository<TDataModel, TId, TEntity, TEntityKey> : DapperRepository<TDataModel, TId, TEntity, TEntityKey>
    where TDataModel : class
    where TId : class
    where TEntity : class, TEntityKey, IEntity, new()
    where TEntityKey : class, IEntityKey, new()
{
    protected RootUpdatableRepository(IRepositoryServicesAggregate services, string database, string tableName)
        : base(services, database, tableName)
    {
    }

    public virtual async Task<IReadOnlyCollection<TDataModel>> GetAllAsync(CancellationToken cancellationToken = default)
        => BuildDataModels(await DB.QueryMultipleAsync(r => r.Read<TEntity>().ToList(), $"SELECT * FROM {SqlTableName}", null, null, cancellationToken)).AsReadOnly();
}
