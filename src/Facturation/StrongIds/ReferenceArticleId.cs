namespace Lordaren.LegacyV5.InterServices.Facturation.StrongIds;

/// <summary>
/// Strong id of a catalogue reference: organisation, category, then reference.
/// </summary>
public sealed record ReferenceArticleId(string? CdOrganisme, string? CdCategorie, string? IdReference);
