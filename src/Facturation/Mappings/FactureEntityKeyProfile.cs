/*
 * Converts the invoice table key to FactureId and back, carrying one integer between IdFacture and
 * FId.
 */
using GallaTor.Mapping;
using Lordaren.LegacyV5.InterServices.Facturation.Entities;
using Lordaren.LegacyV5.InterServices.Facturation.StrongIds;

namespace Lordaren.LegacyV5.InterServices.Facturation.Mappings;

public sealed class FactureEntityKeyProfile : MappingProfile<FactureEntityKey, FactureId>
{
    public FactureEntityKeyProfile() : base(ProfileMode.AutoNotSymmetrical)
    {
    }

    protected override FactureId ProcessMap(IMapper mapper, FactureEntityKey src)
        => new FactureId(src.IdFacture);

    protected override FactureEntityKey ProcessMapBack(IMapper mapper, FactureId src)
        => new FactureEntityKey()
        {
            IdFacture = src.FId
        };
}
