/*
 * Key half of FactureEntity, holding only the integer IdFacture.
 */
using GallaTor.Domain.Entities;

namespace Lordaren.LegacyV5.InterServices.Facturation.Entities;

public class FactureEntityKey : IEntityKey
{
    public int IdFacture { get; set; }
}
