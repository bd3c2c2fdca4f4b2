/*
 * Converts the diminution table key to DiminutionId and back, carrying one integer between
 * IdDiminution and DId.
 */
using GallaTor.Mapping;
using Lordaren.LegacyV5.InterServices.Facturation.Entities;
using Lordaren.LegacyV5.InterServices.Facturation.StrongIds;

namespace Lordaren.LegacyV5.InterServices.Facturation.Mappings;

public sealed class DiminutionEntityKeyProfile : MappingProfile<DiminutionEntityKey, DiminutionId>
{
    public DiminutionEntityKeyProfile() : base(ProfileMode.AutoNotSymmetrical)
    {
    }

    protected override DiminutionId ProcessMap(IMapper mapper, DiminutionEntityKey src)
        => new DiminutionId(src.IdDiminution);

    /// <summary>
    /// Only IdDiminution is set on the new key.
    /// </summary>
    protected override DiminutionEntityKey ProcessMapBack(IMapper mapper, DiminutionId src)
        => new DiminutionEntityKey()
        {
            IdDiminution = src.DId
        };
}
