/*
 * Maps category rows to CategorieArticle and back. Reading relies entirely on BuildDataModel,
 * while writing rebuilds the row from the model's composite Id and its label.
 */
using GallaTor.Mapping;
using Lordaren.LegacyV5.InterServices.Facturation.DataModels;
using Lordaren.LegacyV5.InterServices.Facturation.Entities;
using Lordaren.LegacyV5.InterServices.Facturation.StrongIds;

namespace Lordaren.LegacyV5.InterServices.Facturation.Mappings;

public sealed class CategorieArticleEntityProfile : MappingProfile<CategorieArticleEntity, CategorieArticle>
{
    public CategorieArticleEntityProfile() : base(ProfileMode.AutoNotSymmetrical)
    {
    }

    protected override CategorieArticle ProcessMap(IMapper mapper, CategorieArticleEntity src)
        => BuildDataModel<CategorieArticleId, CategorieArticle>(src);

    /// <summary>
    /// The model must have an Id, because both key parts are read from it with no zero fallback,
    /// unlike the article and diminution profiles.
    /// </summary>
    protected override CategorieArticleEntity ProcessMapBack(IMapper mapper, CategorieArticle src)
        => new CategorieArticleEntity()
        {
            CdOrganisme = src.Id.CdOrganisme,
            IdCategorie = src.Id.IdCategorie,
            LibCategorie = src.LibCategorie
        };
}
