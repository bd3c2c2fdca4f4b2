namespace Lordaren.LegacyV5.InterServices.Facturation.StrongIds;

/// <summary>
/// Strong id of a price reduction.
/// </summary>
public sealed record DiminutionId(int DId);
