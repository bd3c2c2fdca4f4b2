/*
 * Holds a catalogue category's label under its key of organisation and category code.
 */
using Lordaren.LegacyV5.InterServices.Facturation.StrongIds;

namespace Lordaren.LegacyV5.InterServices.Facturation.DataModels;

/// <summary>
/// Catalogue category.
/// </summary>
public class CategorieArticle
{
    public CategorieArticleId? Id { get; set; }

    public string? LibCategorie { get; set; }
}
