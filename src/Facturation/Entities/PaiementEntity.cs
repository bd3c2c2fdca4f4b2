/*
 * Row type for one entry of FactureEntity.Paiements, keyed by IdPaiement and tied to its facture
 * through CdFacture. All its dates are nullable, and PaiementEntityProfile turns CdFacture into a
 * FactureId.
 */
using GallaTor.Domain.Entities;

namespace Lordaren.LegacyV5.InterServices.Facturation.Entities;

public class PaiementEntity : PaiementEntityKey, IEntity
{
    public int CdFacture { get; set; }

    public DateTime? DtPaiement { get; set; }

    public decimal MontantPaye { get; set; }

    public string CdTypePaiement { get; set; }

    public DateTime? DtValidation { get; set; }

    public string CdTypeValidation { get; set; }

    public int? CdBordereau { get; set; }

    public string Detail { get; set; }

    public bool EstAutomatique { get; set; }

    public string Origine { get; set; }

    public DateTime? DtConstatIncidentPaiement { get; set; }
}
