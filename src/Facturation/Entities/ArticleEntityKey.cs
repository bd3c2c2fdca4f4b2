/*
 * Key half of ArticleEntity, holding only the integer IdArticle.
 */
using GallaTor.Domain.Entities;

namespace Lordaren.LegacyV5.InterServices.Facturation.Entities;

public class ArticleEntityKey : IEntityKey
{
    public int IdArticle { get; set; }
}
