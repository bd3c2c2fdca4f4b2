/*
 * Maps PaiementEntity to the Paiement data model and back. The forward direction uses
 * BuildDataModel, then sets CodeFacture as a FactureId built from CdFacture. The backward
 * direction copies each field by hand and unwraps CodeFacture.FId into CdFacture.
 */
using GallaTor.Mapping;
using Lordaren.LegacyV5.InterServices.Facturation.DataModels;
using Lordaren.LegacyV5.InterServices.Facturation.Entities;
using Lordaren.LegacyV5.InterServices.Facturation.StrongIds;

namespace Lordaren.LegacyV5.InterServices.Facturation.Mappings;

public sealed class PaiementEntityProfile : MappingProfile<PaiementEntity, Paiement>
{
    public PaiementEntityProfile()
      : base(ProfileMode.Bidirectional)
    {
    }

    protected override Paiement ProcessMap(IMapper mapper, PaiementEntity src)
    {
        var paiement = this.BuildDataModel<PaiementId, Paiement>(src);
        paiement.CodeFacture = new FactureId(src.CdFacture);
        return paiement;
    }

    /// <inheritdoc/>
    protected override PaiementEntity ProcessMapBack(IMapper mapper, Paiement src)
      {
        // A Paiement with no Id maps to IdPaiement 0.
        int idPaiement = 0;

        if (src.Id != null)
    {
          idPaiement = src.Id.PId;
        }

// CodeFacture is read without a null check, so a Paiement must carry a FactureId before it is
// mapped back. Unlike FactureEntityProfile, the dates are assigned directly with no conversion.
return new PaiementEntity
        {
          IdPaiement = idPaiement,
          CdFacture = src.CodeFacture.FId,
          DtPaiement = src.DtPaiement,
          MontantPaye = src.MontantPaye,
          CdTypePaiement = src.CdTypePaiement,
          DtValidation = src.DtValidation,
          CdTypeValidation = src.CdTypeValidation,
          CdBordereau = src.CdBordereau,
          Detail = src.Detail,
          EstAutomatique = src.EstAutomatique,
          Origine = src.Origine,
          DtConstatIncidentPaiement = src.DtConstatIncidentPaiement
        };
    }
}
