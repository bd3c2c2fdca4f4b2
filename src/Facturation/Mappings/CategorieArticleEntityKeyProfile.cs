/*
 * Converts the two-part category key, an organisme code plus a category number, to
 * CategorieArticleId and back, keeping both parts paired.
 */
using GallaTor.Mapping;
using Lordaren.LegacyV5.InterServices.Facturation.Entities;
using Lordaren.LegacyV5.InterServices.Facturation.StrongIds;

namespace Lordaren.LegacyV5.InterServices.Facturation.Mappings;

public sealed class CategorieArticleEntityKeyProfile : MappingProfile<CategorieArticleEntityKey, CategorieArticleId>
{
    public CategorieArticleEntityKeyProfile() : base(ProfileMode.AutoNotSymmetrical)
    {
    }

    /// <summary>
    /// Both parts pass to the id in the order CdOrganisme, then IdCategorie, and the reverse
    /// mapping reads them back by name.
    /// </summary>
    protected override CategorieArticleId ProcessMap(IMapper mapper, CategorieArticleEntityKey src)
        => new CategorieArticleId(src.CdOrganisme, src.IdCategorie);

    protected override CategorieArticleEntityKey ProcessMapBack(IMapper mapper, CategorieArticleId src)
        => new CategorieArticleEntityKey()
        {
            CdOrganisme = src.CdOrganisme,
            IdCategorie = src.IdCategorie
        };
}
