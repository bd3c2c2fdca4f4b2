/*
 * Holds a unit price excluding tax and its validity period for one catalogue reference. It carries
 * keys to that reference and to its VAT sector, and, once read, the two objects themselves.
 */
using Lordaren.LegacyV5.InterServices.Facturation.StrongIds;

namespace Lordaren.LegacyV5.InterServices.Facturation.DataModels;

/// <summary>
/// Price of a catalogue reference, with its VAT sector.
/// </summary>
public class TarifArticle
{
    public TarifArticleId? Id { get; set; }

    public string? Libelle { get; set; }

    public decimal MontantUnitHT { get; set; }

    public DateTime DtDebValidite { get; set; }

    public DateTime? DtFinValidite { get; set; }

    public ReferenceArticleId? CodeReferenceArticle { get; set; }

    public bool Remisable { get; set; }

    public int? CdCompteBudgetaire { get; set; }

    public int? CdCompteAnalytique { get; set; }

    /// <summary>
    /// Starts null despite its type, so a caller has to set it; Program.cs uses SecteurTvaId(1),
    /// the sector it seeds.
    /// </summary>
    public SecteurTvaId CdSecteurTVA { get; set; } = null!;

    public string? IdentifiantTechnique { get; set; }

    public string? RythmeFacturation { get; set; }

    /// <summary>
    /// These two are filled when a price is read, and Program.cs reaches them through ?. since they
    /// may be null.
    /// </summary>
    public ReferenceArticle? ReferenceArticle { get; set; }

    public SecteurTva? SecteurTva { get; set; }
}
