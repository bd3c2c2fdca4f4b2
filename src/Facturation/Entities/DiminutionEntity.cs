/*
 * Row type for one entry of FactureEntity.Diminutions, keyed by IdDiminution and tied to its
 * facture by CdFacture, carrying HT, TVA and TTC amounts.
 */
using GallaTor.Domain.Entities;

namespace Lordaren.LegacyV5.InterServices.Facturation.Entities;

public class DiminutionEntity : DiminutionEntityKey, IEntity
{
    public int CdFacture { get; set; }

    public decimal MontantHT { get; set; }

    public decimal MontantTVA { get; set; }

    public decimal MontantTTC { get; set; }

    public decimal NbUbe { get; set; }

    public string EspeceCVO { get; set; }

    public string Commentaire { get; set; }
}
