/*
 * Converts between PaiementEntityKey and the PaiementId strong id by moving one integer. The
 * forward direction passes IdPaiement to the PaiementId constructor, and the backward direction
 * copies PId into IdPaiement on a new key.
 */
using GallaTor.Mapping;
using Lordaren.LegacyV5.InterServices.Facturation.Entities;
using Lordaren.LegacyV5.InterServices.Facturation.StrongIds;

namespace Lordaren.LegacyV5.InterServices.Facturation.Mappings;

public sealed class PaiementEntityKeyProfile : MappingProfile<PaiementEntityKey, PaiementId>
{
    public PaiementEntityKeyProfile()
      : base(ProfileMode.Bidirectional)
    {
    }

    protected override PaiementId ProcessMap(IMapper mapper, PaiementEntityKey src) => new(src.IdPaiement);

    /// <inheritdoc/>
    protected override PaiementEntityKey ProcessMapBack(IMapper mapper, PaiementId src)
    {
      return new PaiementEntityKey
      {
        IdPaiement = src.PId
      };
    }
}
