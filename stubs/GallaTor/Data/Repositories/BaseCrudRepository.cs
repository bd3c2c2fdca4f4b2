// Stand-in for GallaTor, the maker's data framework: a repository with the public single-row
// reads and writes.
using GallaTor.Domain.Entities;

namespace GallaTor.Data.Repositories;

public abstract class BaseCrudRepository<TDataModel, TId, TEntity, TEntityKey> : DapperRepository<TDataModel, TId, TEntity, TEntityKey>
    where TDataModel : class
    where TId : class
    where TEntity : class, TEntityKey, IEntity, new()
    where TEntityKey : class, IEntityKey, new()
{
    protected BaseCrudRepository(IRepositoryServicesAggregate services, string database, string tableName)
        : base(services, database, tableName)
    {
    }

    public Task<bool> InsertAsync(TDataModel dataModel, CancellationToken cancellationToken = default)
        => InternalInsertAsync(dataModel, cancellationToken);

    public Task<bool> UpdateAsync(TDataModel dataModel, CancellationToken cancellationToken = default)
        => InternalUpdateAsync(dataModel, cancellationToken);

    public Task<bool> DeleteAsync(TId id, CancellationToken cancellationToken = default)
        => InternalDeleteAsync(id, cancellationToken);
}
