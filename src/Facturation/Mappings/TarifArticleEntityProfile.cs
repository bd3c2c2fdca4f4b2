/*
 * Maps TarifArticleEntity to the TarifArticle data model and back. The forward direction starts
 * from BuildDataModel and then builds two strong ids from plain columns: a SecteurTvaId from
 * CdSecteurTVA, and a ReferenceArticleId from CdOrganisme, CdCategorie and CdReference. The
 * backward direction unwraps both ids again. It also maps the nested ReferenceArticle through the
 * mapper it is given.
 */
using GallaTor.Mapping;
using Lordaren.LegacyV5.InterServices.Facturation.DataModels;
using Lordaren.LegacyV5.InterServices.Facturation.Entities;
using Lordaren.LegacyV5.InterServices.Facturation.StrongIds;

namespace Lordaren.LegacyV5.InterServices.Facturation.Mappings;

public sealed class TarifArticleEntityProfile : MappingProfile<TarifArticleEntity, TarifArticle>
{
    public TarifArticleEntityProfile()
      : base(ProfileMode.Bidirectional)
    {
    }

    /// <inheritdoc/>
    protected override TarifArticle ProcessMap(IMapper mapper, TarifArticleEntity src)
    {
        var tarifArticle = this.BuildDataModel<TarifArticleId, TarifArticle>(src);
        tarifArticle.CdSecteurTVA = new SecteurTvaId(src.CdSecteurTVA);
        tarifArticle.CodeReferenceArticle = new ReferenceArticleId(src.CdOrganisme, src.CdCategorie, src.CdReference);
        return tarifArticle;
    }

    /// <inheritdoc/>
    protected override TarifArticleEntity ProcessMapBack(IMapper mapper, TarifArticle src)
      {
        // A TarifArticle with no Id maps to IdTarifArticle 0.
        var idTarifArticle = 0;

        if (src.Id != null)
    {
          idTarifArticle = src.Id.TaId;
        }

        // CdSecteurTVA.StId is read without a null check, so the data model must hold a
        // SecteurTvaId before it is mapped back.
        var dest = new TarifArticleEntity
        {
          IdTarifArticle = idTarifArticle,
          Libelle = src.Libelle,
          MontantUnitHT = src.MontantUnitHT,
          DtDebValidite = src.DtDebValidite,
          DtFinValidite = src.DtFinValidite,
          Remisable = src.Remisable,
          CdCompteBudgetaire = src.CdCompteBudgetaire,
          CdCompteAnalytique = src.CdCompteAnalytique,
          CdSecteurTVA = src.CdSecteurTVA.StId,
          IdentifiantTechnique = src.IdentifiantTechnique,
          RythmeFacturation = src.RythmeFacturation
        };

        // When CodeReferenceArticle is null, the three reference columns and ReferenceArticle stay
        // unset. Otherwise CdReference takes the id's IdReference.
        if (src.CodeReferenceArticle != null)
    {
          dest.CdCategorie = src.CodeReferenceArticle.CdCategorie;
          dest.CdOrganisme = src.CodeReferenceArticle.CdOrganisme;
          dest.CdReference = src.CodeReferenceArticle.IdReference;
          dest.ReferenceArticle = mapper.Map<ReferenceArticleEntity>(src.ReferenceArticle);
        }

        return dest;
    }
}
