/*
 * Flat row for a facture plus its three child lists. Its columns cover numbering (Annee, NumOrdre,
 * CdOrganisme), creation and cancellation details, links to other records by code, amount totals,
 * payment state and an address block. FactureEntityProfile fills it from the Facture data model,
 * turning each date into a DateTime at 00:00 and TypeFacture into a stored code string. The lists
 * start empty, so reading them needs no null check unless a caller assigns null.
 */
using GallaTor.Domain.Entities;

namespace Lordaren.LegacyV5.InterServices.Facturation.Entities;

public class FactureEntity : FactureEntityKey, IEntity
{
    public string Annee { get; set; }

    public short NumOrdre { get; set; }

    public string CdOrganisme { get; set; }

    public DateTime DtCreation { get; set; }

    public string UserCreation { get; set; }

        public string OrigineCreation { get; set; }

        public DateTime? DtMiseEnFact { get; set; }

    public int? CdDemandeFact { get; set; }

        public DateTime? DtLimitePaiement { get; set; }

    public bool Annule { get; set; }

        public DateTime? DtAnnulation { get; set; }

        public string MotifAnnulation { get; set; }

        public string UserAnnulation { get; set; }

        public string SectCL { get; set; }

        public string TypeFacture { get; set; }

        public int? CdCommande { get; set; }

    public int? CdLotPaiements { get; set; }

    public short? OrdreLotPaiements { get; set; }

    public int CdPrestation { get; set; }

        public string MoisCL { get; set; }

        public string Observations { get; set; }

    public int TypeTiers { get; set; }

    public int? CdComplCotisation { get; set; }

    public DateTime DtValeur { get; set; }

        public string Statut { get; set; }

        /// <summary>
        /// Brut, Remise, Net, Diminution and Total each come as HT, TVA and TTC; nothing in this
        /// class computes them, they hold whatever was assigned.
        /// </summary>
        public Decimal BrutHT { get; set; }

    public decimal BrutTVA { get; set; }

    public decimal BrutTTC { get; set; }

    public decimal RemiseHT { get; set; }

    public decimal RemiseTVA { get; set; }

    public decimal RemiseTTC { get; set; }

    public decimal NetHT { get; set; }

    public decimal NetTVA { get; set; }

    public decimal NetTTC { get; set; }

    /// <summary>
    /// TotalPaye, ResteAPayer, NbPaiements and DerniereDatePaiement are stored values, not derived
    /// here from the Paiements list.
    /// </summary>
    public decimal TotalPaye { get; set; }

    public decimal ResteAPayer { get; set; }

    /// <summary>
    /// A stored count kept apart from Articles.Count; nothing here keeps the two equal.
    /// </summary>
    public int NbArticles { get; set; }

    public int NbPaiements { get; set; }

    public DateTime? DerniereDatePaiement { get; set; }

    public DateTime? DtRealisationPrestation { get; set; }

        public string NumDetenteur { get; set; }

    public int? CdBordereauATM { get; set; }

    public int? CdMuseTitre { get; set; }

    public decimal? AjustementSuiteTitre { get; set; }

    public decimal TauxRemise { get; set; }

        /// <summary>
        /// Address block held on the row itself as plain strings.
        /// </summary>
        public string NumeroTiers { get; set; }

        public string Destinataire1 { get; set; }

        public string Destinataire2 { get; set; }

        public string ComplAdresse { get; set; }

        public string AdresseVoie { get; set; }

        public string DistribSpeciale { get; set; }

        public string CPostal { get; set; }

        public string Commune { get; set; }

        public string Pays { get; set; }

    public decimal DiminutionHT { get; set; }

    public decimal DiminutionTVA { get; set; }

    public decimal DiminutionTTC { get; set; }

    public decimal TotalHT { get; set; }

    public decimal TotalTVA { get; set; }

    public decimal TotalTTC { get; set; }

    public string OctagriUserCreation { get; set; }

    /// <summary>
    /// FactureEntityProfile replaces this list only when the source list is non-null, so a null
    /// source list leaves it empty rather than null.
    /// </summary>
    public List<ArticleEntity> Articles { get; set; } = new List<ArticleEntity>();

    public List<DiminutionEntity> Diminutions { get; set; } = new List<DiminutionEntity>();

    public List<PaiementEntity> Paiements { get; set; } = new List<PaiementEntity>();
}
