/*
 * Converts between SecteurTvaEntityKey and the SecteurTvaId strong id by moving one integer. The
 * forward direction passes IdSecteurTVA to the SecteurTvaId constructor, and the backward
 * direction copies StId into IdSecteurTVA on a new key.
 */
using GallaTor.Mapping;
using Lordaren.LegacyV5.InterServices.Facturation.Entities;
using Lordaren.LegacyV5.InterServices.Facturation.StrongIds;

namespace Lordaren.LegacyV5.InterServices.Facturation.Mappings;

public sealed class SecteurTvaEntityKeyProfile : MappingProfile<SecteurTvaEntityKey, SecteurTvaId>
{
    public SecteurTvaEntityKeyProfile()
      : base(ProfileMode.Bidirectional)
    {
    }

    /// <inheritdoc/>
    protected override SecteurTvaId ProcessMap(IMapper mapper, SecteurTvaEntityKey src) => new(src.IdSecteurTVA);

    /// <inheritdoc/>
    protected override SecteurTvaEntityKey ProcessMapBack(IMapper mapper, SecteurTvaId src)
    {
      return new SecteurTvaEntityKey()
      {
        IdSecteurTVA = src.StId
      };
    }
}
