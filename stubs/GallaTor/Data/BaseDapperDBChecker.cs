// Stand-in for GallaTor, the maker's data framework: the version check of a database.
using GallaTor.Data.SqlServer;
using Microsoft.Extensions.DependencyInjection;

namespace GallaTor.Data;

/// <summary>
/// A database's version and the date of its last update.
/// </summary>
public sealed record DatabaseVersion(string Version, DateTime? UpdateDate);

public abstract class BaseDapperDBChecker<TWorker> where TWorker : SqlServerDapperWorker
{
    private readonly IServiceProvider _serviceProvider;
    private readonly string _database;

    protected BaseDapperDBChecker(IServiceProvider serviceProvider, string database)
    {
        _serviceProvider = serviceProvider;
        _database = database;
    }

    /// <summary>
    /// Reads the version stored under the property names of the worker registered for the
    /// database; null where it holds none.
    /// </summary>
    public Task<DatabaseVersion?> CheckAsync(CancellationToken cancellationToken = default)
        => ((TWorker)_serviceProvider.GetRequiredKeyedService<SqlServerDapperWorker>(_database)).ReadDatabaseVersionAsync(cancellationToken);
}
