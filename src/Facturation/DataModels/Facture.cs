/*
 * Holds one invoice row with its header, amounts and address, together with the lines, payments
 * and reductions written and read with it.
 */
using Lordaren.Facturation;
using Lordaren.LegacyV5.InterServices.Facturation.StrongIds;

namespace Lordaren.LegacyV5.InterServices.Facturation.DataModels;

/// <summary>
/// Invoice with its totals, address, lines, payments and reductions. Its dates are calendar dates.
/// </summary>
public class Facture
{
    /// <summary>
    /// Null on an invoice not yet written; Program.cs expects it to be set on the invoice read back
    /// after an insert.
    /// </summary>
    public FactureId? Id { get; set; }

    public string? Annee { get; set; }

    public short NumOrdre { get; set; }

    public string? CdOrganisme { get; set; }

    public DateOnly DtCreation { get; set; }

    public string? UserCreation { get; set; }

    public string? OrigineCreation { get; set; }

    public DateOnly? DtMiseEnFact { get; set; }

    public int? CdDemandeFact { get; set; }

    public DateOnly? DtLimitePaiement { get; set; }

    public bool Annule { get; set; }

    public DateOnly? DtAnnulation { get; set; }

    public string? MotifAnnulation { get; set; }

    public string? UserAnnulation { get; set; }

    public string? SectCL { get; set; }

    /// <summary>
    /// TypePieceFacturationConverter stores Facture as "F" and Avoir as "A". Null stays null, and
    /// reading any other code throws ArgumentOutOfRangeException.
    /// </summary>
    public TypePieceFacturation? TypeFacture { get; set; }

    public int? CdCommande { get; set; }

    public int? CdLotPaiements { get; set; }

    public short? OrdreLotPaiements { get; set; }

    public int CdPrestation { get; set; }

    public string? MoisCL { get; set; }

    public string? Observations { get; set; }

    public int TypeTiers { get; set; }

    public int? CdComplCotisation { get; set; }

    /// <summary>
    /// A DateOnly left unset stays 0001-01-01, unlike the nullable dates, which stay null.
    /// </summary>
    public DateOnly DtValeur { get; set; }

    public string? Statut { get; set; }

    /// <summary>
    /// Brut, Remise, Net, Diminution and Total each come as HT, TVA and TTC. In Program.cs, TTC is
    /// HT plus TVA, for example 90 + 18 = 108.
    /// </summary>
    public decimal BrutHT { get; set; }

    public decimal BrutTVA { get; set; }

    public decimal BrutTTC { get; set; }

    public decimal RemiseHT { get; set; }

    public decimal RemiseTVA { get; set; }

    public decimal RemiseTTC { get; set; }

    public decimal NetHT { get; set; }

    public decimal NetTVA { get; set; }

    public decimal NetTTC { get; set; }

    public decimal TotalPaye { get; set; }

    /// <summary>
    /// In Program.cs, ResteAPayer is TotalTTC less TotalPaye: 96 − 50 = 46.
    /// </summary>
    public decimal ResteAPayer { get; set; }

    public int NbArticles { get; set; }

    public int NbPaiements { get; set; }

    public DateOnly? DerniereDatePaiement { get; set; }

    public DateOnly? DtRealisationPrestation { get; set; }

    public string? NumDetenteur { get; set; }

    public int? CdBordereauATM { get; set; }

    public int? CdMuseTitre { get; set; }

    public decimal? AjustementSuiteTitre { get; set; }

    public decimal TauxRemise { get; set; }

    public string? NumeroTiers { get; set; }

    public string? Destinataire1 { get; set; }

    public string? Destinataire2 { get; set; }

    public string? ComplAdresse { get; set; }

    public string? AdresseVoie { get; set; }

    public string? DistribSpeciale { get; set; }

    public string? CPostal { get; set; }

    public string? Commune { get; set; }

    public string? Pays { get; set; }

    /// <summary>
    /// In Program.cs, Total is Net less Diminution: 90 − 10 = 80 HT, 18 − 2 = 16 TVA and 108 − 12 =
    /// 96 TTC.
    /// </summary>
    public decimal DiminutionHT { get; set; }

    public decimal DiminutionTVA { get; set; }

    public decimal DiminutionTTC { get; set; }

    public decimal TotalHT { get; set; }

    public decimal TotalTVA { get; set; }

    public decimal TotalTTC { get; set; }

    public string? OctagriUserCreation { get; set; }

    /// <summary>
    /// The three child lists start empty, never null, so code looping over a new invoice's children
    /// needs no null check.
    /// </summary>
    public List<Article> Articles { get; set; } = [];

    public List<Diminution> Diminutions { get; set; } = [];

    public List<Paiement> Paiements { get; set; } = [];
}
