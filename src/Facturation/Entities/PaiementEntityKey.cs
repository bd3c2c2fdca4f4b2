/*
 * Key half of PaiementEntity, holding only the integer IdPaiement.
 */
using GallaTor.Domain.Entities;

namespace Lordaren.LegacyV5.InterServices.Facturation.Entities;

public class PaiementEntityKey : IEntityKey
{
    public int IdPaiement { get; set; }
}
