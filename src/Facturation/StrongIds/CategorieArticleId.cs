namespace Lordaren.LegacyV5.InterServices.Facturation.StrongIds;

/// <summary>
/// Strong id of a catalogue category, within its organisation.
/// </summary>
public sealed record CategorieArticleId(string? CdOrganisme, string? IdCategorie);
