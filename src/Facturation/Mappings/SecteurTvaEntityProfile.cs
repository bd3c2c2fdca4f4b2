/*
 * Maps SecteurTvaEntity to the SecteurTva data model with BuildDataModel, and back by listing each
 * field, so a new column must also be added to that list. Some names differ in case between the
 * two sides: CodeTva becomes CodeTVA, TauxTva becomes TauxTVA and TypeSecteurTva becomes
 * TypeSecteurTVA.
 */
using GallaTor.Mapping;
using Lordaren.LegacyV5.InterServices.Facturation.DataModels;
using Lordaren.LegacyV5.InterServices.Facturation.Entities;
using Lordaren.LegacyV5.InterServices.Facturation.StrongIds;

namespace Lordaren.LegacyV5.InterServices.Facturation.Mappings;

public sealed class SecteurTvaEntityProfile : MappingProfile<SecteurTvaEntity, SecteurTva>
{
    public SecteurTvaEntityProfile()
      : base(ProfileMode.Bidirectional)
    {
    }

    protected override SecteurTva ProcessMap(IMapper mapper, SecteurTvaEntity src) => this.BuildDataModel<SecteurTvaId, SecteurTva>(src);

    /// <inheritdoc/>
    protected override SecteurTvaEntity ProcessMapBack(IMapper mapper, SecteurTva src)
      {
        // A SecteurTva with no Id maps to IdSecteurTVA 0.
        var idSecteurTVA = 0;

        if (src.Id != null)
    {
          idSecteurTVA = src.Id.StId;
        }

return new SecteurTvaEntity
        {
          IdSecteurTVA = idSecteurTVA,
          CdComptabilite = src.CdComptabilite,
          CodeTVA = src.CodeTva,
          TauxTVA = src.TauxTva,
          Libelle = src.Libelle,
          DtDebValidite = src.DtDebValidite,
          DtFinValidite = src.DtFinValidite,
          TypeSecteurTVA = src.TypeSecteurTva
        };
    }
}
