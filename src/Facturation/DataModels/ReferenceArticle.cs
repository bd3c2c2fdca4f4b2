/*
 * Holds a catalogue reference under its key of organisation, category and reference code, with its
 * label, its flags and the category it belongs to.
 */
using Lordaren.LegacyV5.InterServices.Facturation.StrongIds;

namespace Lordaren.LegacyV5.InterServices.Facturation.DataModels;

/// <summary>
/// Catalogue reference, with its category.
/// </summary>
public class ReferenceArticle
{
    public ReferenceArticleId? Id { get; set; }

    /// <summary>
    /// Starts as an empty string rather than null, unlike the other strings here.
    /// </summary>
    public string LibReference { get; set; } = string.Empty;

    public string? RefFournisseur { get; set; }

    public string? TypeSpecial { get; set; }

    public bool EstArticleCotisation { get; set; }

    public int? CdOffreService { get; set; }

    public string? CodeExterne { get; set; }

    public CategorieArticle? CategorieArticle { get; set; }
}
