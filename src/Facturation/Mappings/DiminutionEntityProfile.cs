/*
 * Maps diminution rows to the Diminution data model and back. Reading adds the invoice id and
 * gathers three amount columns into one Montant. Writing unwraps them again and copies the
 * remaining fields directly.
 */
using GallaTor.Mapping;
using Lordaren.LegacyV5.InterServices.Facturation.DataModels;
using Lordaren.LegacyV5.InterServices.Facturation.Entities;
using Lordaren.LegacyV5.InterServices.Facturation.StrongIds;
using Lordaren.LegacyV5.InterServices.Facturation.ValueObjects;

namespace Lordaren.LegacyV5.InterServices.Facturation.Mappings;

public sealed class DiminutionEntityProfile : MappingProfile<DiminutionEntity, Diminution>
{
    public DiminutionEntityProfile() : base(ProfileMode.AutoNotSymmetrical)
    {
    }

    protected override Diminution ProcessMap(IMapper mapper, DiminutionEntity src)
    {
        var result = BuildDataModel<DiminutionId, Diminution>(src);
        result.CodeFacture = new FactureId(src.CdFacture);
        // The amounts go into Montant in the order HT, TVA, TTC, and ProcessMapBack splits them
        // apart again through HT, Tva and Ttc.
        result.Total = new Montant(src.MontantHT, src.MontantTVA, src.MontantTTC);
        return result;
    }

    protected override DiminutionEntity ProcessMapBack(IMapper mapper, Diminution src)
    {
        // A null Id writes IdDiminution 0.
        var idDiminution = 0;
        if (src.Id is not null)
            idDiminution = src.Id.DId;
        // CodeFacture and Total are dereferenced with no null check, so both must be set on the
        // model.
        return new DiminutionEntity()
        {
            IdDiminution = idDiminution,
            CdFacture = src.CodeFacture.FId,
            MontantHT = src.Total.HT,
            MontantTVA = src.Total.Tva,
            MontantTTC = src.Total.Ttc,
            NbUbe = src.NbUbe,
            EspeceCVO = src.EspeceCVO,
            Commentaire = src.Commentaire
        };
    }
}
