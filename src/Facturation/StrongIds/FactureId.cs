namespace Lordaren.LegacyV5.InterServices.Facturation.StrongIds;

/// <summary>
/// Strong id of an invoice.
/// </summary>
public sealed record FactureId(int FId);
