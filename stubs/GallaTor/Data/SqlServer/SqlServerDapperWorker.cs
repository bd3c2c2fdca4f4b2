// Stand-in for GallaTor, the maker's data framework, and for SQL Server: the worker of one
// database runs the given SQL through Dapper on SQLite. It holds one connection, on which the
// file that the connection string names is attached as the schema "dbo", so that "dbo.TABLE"
// runs as written. SQL Server's extended properties are kept in the table dbo.EXTENDED_PROPERTIES
// (name, value).
using System.Data;
using System.Globalization;
using Dapper;
using Microsoft.Data.Sqlite;

namespace GallaTor.Data.SqlServer;

public abstract class SqlServerDapperWorker : IDisposable
{
    private readonly SqlServerConnectionString _cnx;
    private readonly int _timeOut;
    private readonly Stack<Guid> _transactions = new();
    private SqliteConnection? _connection;
    private SqliteTransaction? _transaction;

    static SqlServerDapperWorker()
    {
        // SQLite stores a decimal as an integer in one row and a real in the next.
        SqlMapper.RemoveTypeMap(typeof(decimal));
        SqlMapper.AddTypeHandler(new DecimalHandler());
    }

    /// <summary>
    /// The name and the collation are taken for the signature; the stand-in finds its database by
    /// the connection string alone.
    /// </summary>
    protected SqlServerDapperWorker(SqlServerConnectionString cnx, IServiceProvider serviceProvider, int timeOut, string name, string collation)
    {
        _cnx = cnx;
        _timeOut = timeOut;
    }

    protected abstract void FillCommandsAfterDbCreated();

    protected abstract string FindDatabaseVersionPropertyName();

    protected abstract string FindDatabaseUpdateDatePropertyName();

    private SqliteConnection Connection
    {
        get
        {
            if (_connection is null)
            {
                _connection = new SqliteConnection("Data Source=:memory:;Pooling=False");
                _connection.Open();
                _connection.Execute("ATTACH DATABASE @file AS dbo", new { file = new SqliteConnectionStringBuilder(_cnx.ConnectionString).DataSource });
                FillCommandsAfterDbCreated();
            }
            return _connection;
        }
    }

    /// <summary>
    /// Runs the batch within the open transaction and gives back what the builder makes of its
    /// result sets.
    /// </summary>
    public async Task<object> QueryMultipleAsync(Func<SqlMapper.GridReader, object> builder, string sql, object? entity = null, int? commandTimeout = null, CancellationToken cancellationToken = default)
    {
        using var reader = await Connection.QueryMultipleAsync(new CommandDefinition(sql, entity, _transaction, commandTimeout ?? _timeOut, cancellationToken: cancellationToken));
        return builder(reader);
    }

    /// <summary>
    /// Transactions nest: only the outermost commit writes, and a rollback undoes the whole open
    /// transaction.
    /// </summary>
    public Guid BeginTransaction()
    {
        _transaction ??= Connection.BeginTransaction();
        var token = Guid.NewGuid();
        _transactions.Push(token);
        return token;
    }

    public void CommitTransaction(Guid token)
    {
        if (!_transactions.Contains(token))
            return;
        while (_transactions.Pop() != token)
        {
        }
        if (_transactions.Count == 0)
            EndTransaction(t => t.Commit());
    }

    public void RollbackTransaction(Guid token)
    {
        if (!_transactions.Contains(token))
            return;
        _transactions.Clear();
        EndTransaction(t => t.Rollback());
    }

    private void EndTransaction(Action<SqliteTransaction> end)
    {
        var transaction = _transaction!;
        _transaction = null;
        end(transaction);
        transaction.Dispose();
    }

    /// <summary>
    /// The version and its update date, stored under this database's property names; null where
    /// the database holds no version under that name.
    /// </summary>
    internal async Task<DatabaseVersion?> ReadDatabaseVersionAsync(CancellationToken cancellationToken)
    {
        var names = new { Version = FindDatabaseVersionPropertyName(), UpdateDate = FindDatabaseUpdateDatePropertyName() };
        var properties = (Dictionary<string, string>)await QueryMultipleAsync(
            reader => reader.Read<(string Name, string Value)>().ToDictionary(p => p.Name, p => p.Value),
            "SELECT name, value FROM dbo.EXTENDED_PROPERTIES WHERE name IN (@Version, @UpdateDate)", names, null, cancellationToken);
        if (!properties.TryGetValue(names.Version, out var version))
            return null;
        return new DatabaseVersion(version,
            properties.TryGetValue(names.UpdateDate, out var date) ? DateTime.Parse(date, CultureInfo.InvariantCulture) : null);
    }

    public void Dispose()
    {
        _transaction?.Dispose();
        _connection?.Dispose();
    }

    private sealed class DecimalHandler : SqlMapper.TypeHandler<decimal>
    {
        public override decimal Parse(object value) => Convert.ToDecimal(value, CultureInfo.InvariantCulture);

        public override void SetValue(IDbDataParameter parameter, decimal value) => parameter.Value = value;
    }
}
