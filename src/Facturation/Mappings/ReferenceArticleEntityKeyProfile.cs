/*
 * Converts between ReferenceArticleEntityKey and ReferenceArticleId, a three-part key of
 * CdOrganisme, CdCategorie and IdReference. The forward direction passes the three parts to the
 * ReferenceArticleId constructor in that order. The backward direction copies the same three
 * properties into a new key.
 */
using GallaTor.Mapping;
using Lordaren.LegacyV5.InterServices.Facturation.Entities;
using Lordaren.LegacyV5.InterServices.Facturation.StrongIds;

namespace Lordaren.LegacyV5.InterServices.Facturation.Mappings;

public sealed class ReferenceArticleEntityKeyProfile : MappingProfile<ReferenceArticleEntityKey, ReferenceArticleId>
{
    public ReferenceArticleEntityKeyProfile()
      : base(ProfileMode.Bidirectional)
    {
    }

    /// <summary>
    /// Argument order matters: the constructor receives the organisme, then the categorie, then the
    /// reference.
    /// </summary>
    protected override ReferenceArticleId ProcessMap(IMapper mapper, ReferenceArticleEntityKey src) => new(src.CdOrganisme, src.CdCategorie, src.IdReference);

    /// <inheritdoc/>
    protected override ReferenceArticleEntityKey ProcessMapBack(IMapper mapper, ReferenceArticleId src)
    {
      return new ReferenceArticleEntityKey()
      {
        CdOrganisme = src.CdOrganisme,
        CdCategorie = src.CdCategorie,
        IdReference = src.IdReference
      };
    }
}
