/*
 * Checks that each data checker reads its own database's version from that database's
 * EXTENDED_PROPERTIES table under its own property name: "DB_VERSION" for INTER_SERVICES and
 * "DB_Version" for EDE. In both tests the update date is stored under "DtMaj_Version".
 */
using Lordaren.LegacyV5.Ede.Data;
using Lordaren.LegacyV5.InterServices.Data;

namespace Lordaren.LegacyV5.Tests;

public sealed class DataCheckerTests : IDisposable
{
    private readonly Billing _billing = new();

    public void Dispose() => _billing.Dispose();

    /// <summary>
    /// Writes the version row and the date row in one statement. In the EDE table name is the
    /// primary key, so a second call on that file would fail.
    /// </summary>
    private void StoreVersion(string file, string name, string version, string date)
        => _billing.Execute("INSERT INTO EXTENDED_PROPERTIES (name, value) VALUES (@name, @version), ('DtMaj_Version', @date)", new { name, version, date }, file);

    [Fact]
    public async Task Each_checker_reports_its_own_database_version_and_update_date()
    {
        StoreVersion(_billing.InterServicesFile, "DB_VERSION", "5.4", "2024-06-30");
        StoreVersion(_billing.EdeFile, "DB_Version", "3.1", "2023-01-15");

        var interServices = await _billing.Get<InterServicesOldDapperDataChecker>().CheckAsync();
        var ede = await _billing.Get<EdeOldDapperDataChecker>().CheckAsync();

        // A date stored without a time, such as "2024-06-30", comes back at midnight.
        Assert.Equal(("5.4", new DateTime(2024, 6, 30)), (interServices!.Version, interServices.UpdateDate));
        Assert.Equal(("3.1", new DateTime(2023, 1, 15)), (ede!.Version, ede.UpdateDate));
    }

    [Fact]
    public async Task A_version_stored_under_the_other_spelling_is_no_version()
    {
        StoreVersion(_billing.InterServicesFile, "DB_Version", "5.4", "2024-06-30");
        StoreVersion(_billing.EdeFile, "DB_VERSION", "3.1", "2023-01-15");

        // Names that differ only in case do not match, and a stored date without its version row
        // still yields null.
        Assert.Null(await _billing.Get<InterServicesOldDapperDataChecker>().CheckAsync());
        Assert.Null(await _billing.Get<EdeOldDapperDataChecker>().CheckAsync());
    }
}
