/*
 * Maps an article tariff: a unit price before tax over a validity period. It is tied to an article
 * reference by organisme, catégorie and reference codes, and to a VAT sector by CdSecteurTVA. The
 * navigation properties can hold those resolved entities.
 */
using GallaTor.Domain.Entities;


namespace Lordaren.LegacyV5.InterServices.Facturation.Entities;


public class TarifArticleEntityKey : IEntityKey
{
    public Int32 IdTarifArticle { get; set; }
}


public class TarifArticleEntity : TarifArticleEntityKey, IEntity
{
    public String? Libelle { get; set; }
    public Decimal MontantUnitHT { get; set; }
    public DateTime DtDebValidite { get; set; }
    public DateTime? DtFinValidite { get; set; }
    public string? CdCategorie { get; set; }
    public string? CdOrganisme { get; set; }
    /// <summary>
    /// Fills the role that ReferenceArticleEntity.IdReference has in that entity's composite key.
    /// </summary>
    public string? CdReference { get; set; }
    public Boolean Remisable { get; set; }
    public Int32? CdCompteBudgetaire { get; set; }
    public Int32? CdCompteAnalytique { get; set; }
    /// <summary>
    /// Not nullable, so a sector that was never set reads as 0 rather than null.
    /// </summary>
    public Int32 CdSecteurTVA { get; set; }
    public string? IdentifiantTechnique { get; set; }
    public string? RythmeFacturation { get; set; }

    public ReferenceArticleEntity? ReferenceArticle { get; set; }
    public SecteurTvaEntity? SecteurTva { get; set; }

    /// <summary>
    /// Identifiant composite unique de la référence article parente : "{CdOrganisme}||{CdCategorie}||{CdReference}".
    /// Utiliser cette propriété pour résoudre l'article associé à un tarif
    /// </summary>
    [FieldIgnored]
    public string? ReferenceUid => $"{CdOrganisme}||{CdCategorie}||{CdReference}";
}
