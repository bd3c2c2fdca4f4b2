/*
 * Row type for one entry of FactureEntity.Articles. It inherits IdArticle from ArticleEntityKey,
 * points to its facture through CdFacture, and holds its tariff both as the CdTarifArticle code
 * and as the TarifArticle object.
 */
using GallaTor.Domain.Entities;

namespace Lordaren.LegacyV5.InterServices.Facturation.Entities;

public class ArticleEntity : ArticleEntityKey, IEntity
{
    public int CdFacture { get; set; }

    public decimal NbElements { get; set; }

    public int CdTarifArticle { get; set; }

    public string Observations { get; set; }

    public decimal TauxRemise { get; set; }

    public string OctagriCleRDO { get; set; }

    public TarifArticleEntity TarifArticle { get; set; }

    /// <summary>
    /// Both Parent properties are marked FieldIgnored, unlike the other properties.
    /// </summary>
    [FieldIgnored]
    public DateTime ParentDtCreation { get; set; }

    [FieldIgnored]
    public string ParentTypePiece { get; set; }
}
