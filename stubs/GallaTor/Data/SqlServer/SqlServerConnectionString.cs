// Stand-in for GallaTor, the maker's data framework: a database's connection string. On the
// stand-in it names the SQLite file that stands in for the SQL Server database ("Data Source=…").
namespace GallaTor.Data.SqlServer;

public sealed record SqlServerConnectionString(string ConnectionString);
