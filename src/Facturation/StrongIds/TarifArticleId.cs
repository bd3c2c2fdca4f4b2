namespace Lordaren.LegacyV5.InterServices.Facturation.StrongIds;

/// <summary>
/// Strong id of a price.
/// </summary>
public sealed record TarifArticleId(int TaId);
