/*
 * Key half of DiminutionEntity, holding only the integer IdDiminution.
 */
using GallaTor.Domain.Entities;

namespace Lordaren.LegacyV5.InterServices.Facturation.Entities;

public class DiminutionEntityKey : IEntityKey
{
    public int IdDiminution { get; set; }
}
