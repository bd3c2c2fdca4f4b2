namespace Lordaren.LegacyV5.InterServices.Facturation.StrongIds;

/// <summary>
/// Strong id of a VAT sector.
/// </summary>
public sealed record SecteurTvaId(int StId);
