using Lordaren.Facturation;
using Lordaren.LegacyV5.InterServices.Facturation.StrongIds;

namespace Lordaren.LegacyV5.InterServices.Facturation.DataModels;

/// <summary>
/// Invoice line, with its price and the creation date and piece type of its invoice.
/// </summary>
public class Article
{
    public ArticleId? Id { get; set; }

    public FactureId CodeFacture { get; set; } = null!;

    public decimal NbElements { get; set; }

    public TarifArticleId? CdTarifArticle { get; set; }

    public string? Observations { get; set; }

    public decimal TauxRemise { get; set; }

    public string? OctagriCleRDO { get; set; }

    public TarifArticle? TarifArticle { get; set; }

    public DateOnly ParentDtCreation { get; set; }

    public TypePieceFacturation? ParentTypePiece { get; set; }
}
