/*
 * Two-part key: IdCategorie within CdOrganisme.
 */
using GallaTor.Domain.Entities;

namespace Lordaren.LegacyV5.InterServices.Facturation.Entities;

public class CategorieArticleEntityKey : IEntityKey
{
    public string IdCategorie { get; set; }

    public string CdOrganisme { get; set; }

    /// <summary>
    /// Computed on each read, not stored: CdOrganisme "A" with IdCategorie "7" gives "A||7", and a
    /// null part joins as empty text.
    /// </summary>
    [FieldIgnored]
    public string Uid
    {
        get { return this.CdOrganisme + "||" + this.IdCategorie; }
    }
}
