/*
 * Converts between FactureEntity and the Facture data model in both directions, registered as a
 * bidirectional MappingProfile. The forward direction relies on BuildDataModel and then sets
 * TypeFacture through TypePieceFacturationConverter. The backward direction builds the entity by
 * hand, field by field, and hands the three child lists to the IMapper it receives. That mapper
 * needs profiles for the article, diminution and paiement pairs. TypeFacture goes through the same
 * converter both ways, once to a type and once back to a string.
 */
using GallaTor.Mapping;
using Lordaren.Facturation.Converters;
using Lordaren.LegacyV5.InterServices.Facturation.DataModels;
using Lordaren.LegacyV5.InterServices.Facturation.Entities;
using Lordaren.LegacyV5.InterServices.Facturation.StrongIds;

namespace Lordaren.LegacyV5.InterServices.Facturation.Mappings;

public sealed class FactureEntityProfile : MappingProfile<FactureEntity, Facture>
{
    public FactureEntityProfile()
      : base(ProfileMode.Bidirectional)
    {
    }

    /// <summary>
    /// BuildDataModel, keyed on FactureId, copies the columns and maps the child lists; the piece
    /// type, stored as a code, is read back here.
    /// </summary>
    protected override Facture ProcessMap(IMapper mapper, FactureEntity src)
    {
      Facture facture = this.BuildDataModel<FactureId, Facture>(src);
      // Runs after BuildDataModel, so this converted value is the one left on the result.
      facture.TypeFacture = TypePieceFacturationConverter.ToTypePiece(src.TypeFacture);
      return facture;
    }

    /// <summary>
    /// Builds the entity explicitly, so any column added to FactureEntity must also be added here
    /// or it stays at its default.
    /// </summary>
    protected override FactureEntity ProcessMapBack(IMapper mapper, Facture src)
    {
      // Zero marks an entity with no identity yet: a Facture whose Id is null maps to IdFacture 0.
      int idFacture = 0;

      if (src.Id != null)
    {
        idFacture = src.Id.FId;
      }

// Each date keeps its day and gets a time of 00:00:00 through TimeOnly.MinValue. Nullable dates
// stay null through the ?. operator, so a missing DtMiseEnFact gives a null column. TypeFacture
// goes back to its stored string form through the converter.
FactureEntity destEntity = new FactureEntity()
      {
        IdFacture = idFacture,
        Annee = src.Annee,
        NumOrdre = src.NumOrdre,
        CdOrganisme = src.CdOrganisme,
        DtCreation = src.DtCreation.ToDateTime(TimeOnly.MinValue),
        UserCreation = src.UserCreation,
        OrigineCreation = src.OrigineCreation,
        DtMiseEnFact = src.DtMiseEnFact?.ToDateTime(TimeOnly.MinValue),
        CdDemandeFact = src.CdDemandeFact,
        DtLimitePaiement = src.DtLimitePaiement?.ToDateTime(TimeOnly.MinValue),
        Annule = src.Annule,
        DtAnnulation = src.DtAnnulation?.ToDateTime(TimeOnly.MinValue),
        MotifAnnulation = src.MotifAnnulation,
        UserAnnulation = src.UserAnnulation,
        SectCL = src.SectCL,
        TypeFacture = TypePieceFacturationConverter.ToString(src.TypeFacture),
        CdCommande = src.CdCommande,
        CdLotPaiements = src.CdLotPaiements,
        OrdreLotPaiements = src.OrdreLotPaiements,
        CdPrestation = src.CdPrestation,
        MoisCL = src.MoisCL,
        Observations = src.Observations,
        TypeTiers = src.TypeTiers,
        CdComplCotisation = src.CdComplCotisation,
        DtValeur = src.DtValeur.ToDateTime(TimeOnly.MinValue),
        Statut = src.Statut,
        BrutHT = src.BrutHT,
        BrutTVA = src.BrutTVA,
        BrutTTC = src.BrutTTC,
        RemiseHT = src.RemiseHT,
        RemiseTVA = src.RemiseTVA,
        RemiseTTC = src.RemiseTTC,
        NetHT = src.NetHT,
        NetTVA = src.NetTVA,
        NetTTC = src.NetTTC,
        TotalPaye = src.TotalPaye,
        ResteAPayer = src.ResteAPayer,
        NbArticles = src.NbArticles,
        NbPaiements = src.NbPaiements,
        DerniereDatePaiement = src.DerniereDatePaiement?.ToDateTime(TimeOnly.MinValue),
        DtRealisationPrestation = src.DtRealisationPrestation?.ToDateTime(TimeOnly.MinValue),
        NumDetenteur = src.NumDetenteur,
        CdBordereauATM = src.CdBordereauATM,
        CdMuseTitre = src.CdMuseTitre,
        AjustementSuiteTitre = src.AjustementSuiteTitre,
        TauxRemise = src.TauxRemise,
        NumeroTiers = src.NumeroTiers,
        Destinataire1 = src.Destinataire1,
        Destinataire2 = src.Destinataire2,
        ComplAdresse = src.ComplAdresse,
        AdresseVoie = src.AdresseVoie,
        DistribSpeciale = src.DistribSpeciale,
        CPostal = src.CPostal,
        Commune = src.Commune,
        Pays = src.Pays,
        DiminutionHT = src.DiminutionHT,
        DiminutionTVA = src.DiminutionTVA,
        DiminutionTTC = src.DiminutionTTC,
        TotalHT = src.TotalHT,
        TotalTVA = src.TotalTVA,
        TotalTTC = src.TotalTTC,
        OctagriUserCreation = src.OctagriUserCreation
      };

      // Each list is replaced only when the source has one; otherwise the entity keeps its empty
      // default list.
      if (src.Articles != null)
    {
        // The element conversion belongs to the mapper passed in, not to this class.
        destEntity.Articles = mapper.MapList<ArticleEntity>(src.Articles);
      }

      if (src.Diminutions != null)
    {
        destEntity.Diminutions = mapper.MapList<DiminutionEntity>(src.Diminutions);
      }

      if (src.Paiements != null)
    {
        destEntity.Paiements = mapper.MapList<PaiementEntity>(src.Paiements);
      }

return destEntity;
    }
}
