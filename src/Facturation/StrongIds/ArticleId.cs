namespace Lordaren.LegacyV5.InterServices.Facturation.StrongIds;

/// <summary>
/// Strong id of an invoice line.
/// </summary>
public sealed record ArticleId(int AId);
