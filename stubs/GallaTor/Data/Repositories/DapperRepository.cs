// Stand-in for GallaTor, the maker's data framework: the base shared by BaseCrudRepository and
// RootUpdatableRepository. It writes the SQL of an entity from its stored columns: its public
// scalar properties that are not marked FieldIgnored, keyed by those its key class declares.
using System.Collections;
using System.Reflection;
using Dapper;
using GallaTor.Data.SqlServer;
using GallaTor.Domain.Entities;
using GallaTor.Mapping;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;

namespace GallaTor.Data.Repositories;

public abstract class DapperRepository<TDataModel, TId, TEntity, TEntityKey>
    where TDataModel : class
    where TId : class
    where TEntity : class, TEntityKey, IEntity, new()
    where TEntityKey : class, IEntityKey, new()
{
    private static readonly PropertyInfo[] KeyColumns = StoredColumns(typeof(TEntityKey));
    private static readonly PropertyInfo[] ValueColumns = StoredColumns(typeof(TEntity))
        .Where(c => KeyColumns.All(k => k.Name != c.Name)).ToArray();

    private readonly IRepositoryServicesAggregate _services;
    private readonly string _database;

    protected DapperRepository(IRepositoryServicesAggregate services, string database, string tableName)
    {
        _services = services;
        _database = database;
        SqlTableName = tableName;
    }

    protected string SqlTableName { get; }

    protected IMapper Mapper => _services.Mapper;

    /// <summary>
    /// The worker registered for this database, one per container scope, so that a transaction
    /// spans every repository of the database.
    /// </summary>
    protected SqlServerDapperWorker DB => _services.ServiceProvider.GetRequiredKeyedService<SqlServerDapperWorker>(_database);

    /// <summary>
    /// A worker serves one database, so a name stays as the SQL gives it.
    /// </summary>
    protected string BuildDbObjectName(string name) => name;

    protected List<TDataModel> BuildDataModels(object entities) => Mapper.MapList<TDataModel>((IEnumerable)entities);

    protected TDataModel? BuildDataModel(object entities) => BuildDataModels(entities).FirstOrDefault();

    public virtual async Task<TDataModel?> GetByIdAsync(TId id, CancellationToken cancellationToken = default)
        => BuildDataModel(await DB.QueryMultipleAsync(r => r.Read<TEntity>().ToList(),
            $"SELECT * FROM {SqlTableName} WHERE {KeyFilter}", Parameters(Mapper.Map<TEntityKey>(id), KeyColumns), null, cancellationToken));

    protected async Task<bool> InternalInsertAsync(TDataModel dataModel, CancellationToken cancellationToken)
        => await InternalInsertGetKeyAsync(dataModel, cancellationToken) is not null;

    protected Task<TId?> InternalInsertGetKeyAsync(TDataModel dataModel, CancellationToken cancellationToken)
        => InternalInsertGetKeyAsync(Mapper.Map<TEntity>(dataModel), cancellationToken);

    /// <summary>
    /// Inserts the stored columns but the key, which the database generates, and gives back the key.
    /// </summary>
    protected async Task<TId?> InternalInsertGetKeyAsync(TEntity entity, CancellationToken cancellationToken)
    {
        var sql = $"INSERT INTO {SqlTableName} ({string.Join(", ", ValueColumns.Select(c => c.Name))}) "
            + $"VALUES ({string.Join(", ", ValueColumns.Select(c => "@" + c.Name))}) RETURNING {string.Join(", ", KeyColumns.Select(c => c.Name))}";
        var key = await DB.QueryMultipleAsync(r => r.ReadSingleOrDefault<TEntityKey>()!, sql, Parameters(entity, ValueColumns), null, cancellationToken);
        return Mapper.Map<TId?>(key);
    }

    protected async Task<TDataModel?> InternalInsertGetDataModelAsync(TDataModel dataModel, CancellationToken cancellationToken)
    {
        var id = await InternalInsertGetKeyAsync(dataModel, cancellationToken);
        return id is null ? null : await GetByIdAsync(id, cancellationToken);
    }

    protected Task<bool> InternalInsertManyAsync(IEnumerable<TDataModel> dataModels, CancellationToken cancellationToken)
        => AllOrNothingAsync(dataModels, m => InternalInsertAsync(m, cancellationToken));

    /// <summary>
    /// Writes the stored columns of the row that the key names; true only when a row was written.
    /// </summary>
    protected Task<bool> InternalUpdateAsync(TDataModel dataModel, CancellationToken cancellationToken)
        => WriteAsync($"UPDATE {SqlTableName} SET {string.Join(", ", ValueColumns.Select(c => $"{c.Name} = @{c.Name}"))} WHERE {KeyFilter}",
            Parameters(Mapper.Map<TEntity>(dataModel), [.. ValueColumns, .. KeyColumns]), cancellationToken);

    protected Task<bool> InternalUpdateManyAsync(IEnumerable<TDataModel> dataModels, CancellationToken cancellationToken)
        => AllOrNothingAsync(dataModels, m => InternalUpdateAsync(m, cancellationToken));

    protected Task<bool> InternalDeleteAsync(TId id, CancellationToken cancellationToken)
        => WriteAsync($"DELETE FROM {SqlTableName} WHERE {KeyFilter}", Parameters(Mapper.Map<TEntityKey>(id), KeyColumns), cancellationToken);

    protected Task<bool> InternalDeleteManyAsync(IEnumerable<TId> ids, CancellationToken cancellationToken)
        => AllOrNothingAsync(ids, id => InternalDeleteAsync(id, cancellationToken));

    protected Guid BeginTransaction() => DB.BeginTransaction();

    protected void CommitTransaction(Guid token) => DB.CommitTransaction(token);

    protected void RollbackTransaction(Guid token) => DB.RollbackTransaction(token);

    protected void LogError(Exception exception)
        => (_services.ServiceProvider.GetService<ILoggerFactory>()?.CreateLogger(GetType()) ?? NullLogger.Instance)
            .LogError(exception, "{Repository} failed on {Table}.", GetType().Name, SqlTableName);

    private static string KeyFilter => string.Join(" AND ", KeyColumns.Select(c => $"{c.Name} = @{c.Name}"));

    private static PropertyInfo[] StoredColumns(Type type)
        => type.GetProperties().Where(p => p.CanRead && p.CanWrite && IsScalar(p.PropertyType)
            && p.GetCustomAttribute<FieldIgnoredAttribute>() is null).ToArray();

    private static bool IsScalar(Type type)
    {
        type = Nullable.GetUnderlyingType(type) ?? type;
        return type.IsPrimitive || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime);
    }

    private static DynamicParameters Parameters(object source, IEnumerable<PropertyInfo> columns)
    {
        var parameters = new DynamicParameters();
        foreach (var column in columns)
            parameters.Add(column.Name, column.GetValue(source));
        return parameters;
    }

    /// <summary>
    /// Runs one write, and tells whether it reached a row.
    /// </summary>
    private async Task<bool> WriteAsync(string sql, DynamicParameters parameters, CancellationToken cancellationToken)
        => (int)await DB.QueryMultipleAsync(r => r.Read().Count(), $"{sql} RETURNING 1", parameters, null, cancellationToken) > 0;

    /// <summary>
    /// Writes every item in one transaction; the first failure undoes them all.
    /// </summary>
    private async Task<bool> AllOrNothingAsync<T>(IEnumerable<T> items, Func<T, Task<bool>> write)
    {
        var token = BeginTransaction();
        try
        {
            foreach (var item in items)
            {
                if (!await write(item))
                {
                    RollbackTransaction(token);
                    return false;
                }
            }
            CommitTransaction(token);
            return true;
        }
        catch (Exception ex)
        {
            LogError(ex);
            RollbackTransaction(token);
            return false;
        }
    }
}
