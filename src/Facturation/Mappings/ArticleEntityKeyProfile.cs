/*
 * Converts the article table key to the strongly typed ArticleId and back, carrying the single
 * integer between IdArticle and AId.
 */
using GallaTor.Mapping;
using Lordaren.LegacyV5.InterServices.Facturation.Entities;
using Lordaren.LegacyV5.InterServices.Facturation.StrongIds;

namespace Lordaren.LegacyV5.InterServices.Facturation.Mappings;

    public sealed class
    ArticleEntityKeyProfile: MappingProfile<ArticleEntityKey, ArticleId>
{
    public ArticleEntityKeyProfile() : base(ProfileMode.AutoNotSymmetrical)
    {
    }

    protected override ArticleId ProcessMap(IMapper mapper, ArticleEntityKey src)
        => new ArticleId(src.IdArticle);

    /// <summary>
    /// Builds a new key object from the id's AId and sets no other key fields.
    /// </summary>
    protected override ArticleEntityKey ProcessMapBack(IMapper mapper, ArticleId src)
        => new ArticleEntityKey()
        {
            IdArticle = src.AId
        };
}
