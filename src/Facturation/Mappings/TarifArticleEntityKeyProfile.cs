/*
 * Converts between TarifArticleEntityKey and the TarifArticleId strong id through one integer. The
 * forward direction passes IdTarifArticle to the TarifArticleId constructor, and the backward
 * direction copies TaId into IdTarifArticle on a new key.
 */
using GallaTor.Mapping;
using Lordaren.LegacyV5.InterServices.Facturation.Entities;
using Lordaren.LegacyV5.InterServices.Facturation.StrongIds;

namespace Lordaren.LegacyV5.InterServices.Facturation.Mappings;

public sealed class TarifArticleEntityKeyProfile : MappingProfile<TarifArticleEntityKey, TarifArticleId>
{
    public TarifArticleEntityKeyProfile()
      : base(ProfileMode.Bidirectional)
    {
    }

    /// <inheritdoc/>
    protected override TarifArticleId ProcessMap(IMapper mapper, TarifArticleEntityKey src) => new(src.IdTarifArticle);

    /// <inheritdoc/>
    protected override TarifArticleEntityKey ProcessMapBack(IMapper mapper, TarifArticleId src)
    {
      return new TarifArticleEntityKey()
      {
        IdTarifArticle = src.TaId
      };
    }
}
