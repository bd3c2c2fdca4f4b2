namespace Lordaren.Core.Data;

/// <summary>
/// The names under which each database's worker is registered and found.
/// </summary>
public static class LordarenDatabases
{
    public const string InterServicesOld = "InterServicesOld";

    public const string EdeOld = "EdeOld";
}
