/*
 * Maps ReferenceArticleEntity to the ReferenceArticle data model through BuildDataModel, and back
 * by hand. The backward direction copies the descriptive fields first. It fills the key and the
 * nested CategorieArticle only when the data model has an Id.
 */
using GallaTor.Mapping;
using Lordaren.LegacyV5.InterServices.Facturation.DataModels;
using Lordaren.LegacyV5.InterServices.Facturation.Entities;
using Lordaren.LegacyV5.InterServices.Facturation.StrongIds;

namespace Lordaren.LegacyV5.InterServices.Facturation.Mappings;

public sealed class ReferenceArticleEntityProfile : MappingProfile<ReferenceArticleEntity, ReferenceArticle>
{
    public ReferenceArticleEntityProfile()
      : base(ProfileMode.Bidirectional)
    {
    }

    protected override ReferenceArticle ProcessMap(IMapper mapper, ReferenceArticleEntity src) => this.BuildDataModel<ReferenceArticleId, ReferenceArticle>(src);

    /// <inheritdoc/>
    protected override ReferenceArticleEntity ProcessMapBack(IMapper mapper, ReferenceArticle src)
    {
      var dest = new ReferenceArticleEntity
      {
        LibReference = src.LibReference,
        RefFournisseur = src.RefFournisseur,
        TypeSpecial = src.TypeSpecial,
        EstArticleCotisation = src.EstArticleCotisation,
        CdOffreService = src.CdOffreService,
        CodeExterne = src.CodeExterne
      };

      // Without an Id, the three key parts and CategorieArticle stay unset on the entity, even
      // when src.CategorieArticle holds a value.
      if (src.Id != null)
    {
        dest.CdOrganisme = src.Id.CdOrganisme;
        dest.CdCategorie = src.Id.CdCategorie;
        dest.IdReference = src.Id.IdReference;
        // The category is converted by the mapper passed in, not by this profile.
        dest.CategorieArticle = mapper.Map<CategorieArticleEntity>(src.CategorieArticle);
      }

      return dest;
    }
}
