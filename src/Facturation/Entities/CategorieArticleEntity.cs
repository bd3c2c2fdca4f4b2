/*
 * Adds the LibCategorie text to the two-part key of CategorieArticleEntityKey.
 */
using GallaTor.Domain.Entities;

namespace Lordaren.LegacyV5.InterServices.Facturation.Entities;

public class CategorieArticleEntity : CategorieArticleEntityKey, IEntity
{
    public string LibCategorie { get; set; }
}
