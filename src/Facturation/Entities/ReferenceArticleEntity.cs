/*
 * Maps an article reference keyed by organisme, catégorie and reference codes, and builds the
 * composite string keys that link it to its category and to its tariffs.
 */
using GallaTor.Domain.Entities;


namespace Lordaren.LegacyV5.InterServices.Facturation.Entities;


public class ReferenceArticleEntityKey : IEntityKey
{
    public string? IdReference { get; set; }
    public string? CdCategorie { get; set; }
    public string? CdOrganisme { get; set; }
    
    [FieldIgnored]
    public string? Uid => $"{CdOrganisme}||{CdCategorie}||{IdReference}";
}


public class ReferenceArticleEntity : ReferenceArticleEntityKey, IEntity
{
    public string LibReference { get; set; } = string.Empty;
    public string? RefFournisseur { get; set; }
    public string? TypeSpecial { get; set; }
    public Boolean EstArticleCotisation { get; set; }
    public Int32? CdOffreService { get; set; }
    public String? CodeExterne { get; set; }

    /// <summary>
    /// Stays null unless something fills it; CategorieUid is the value to match it by.
    /// </summary>
    public CategorieArticleEntity? CategorieArticle { get; set; }

    /// <summary>
    /// Identifiant composite unique de la catégorie : "{CdOrganisme}||{CdCategorie}".
    /// Utiliser cette propriété pour résoudre la catégorie associée à une référence
    /// </summary>
    [FieldIgnored]
    public string? CategorieUid => CdOrganisme + "||" + CdCategorie;
}
