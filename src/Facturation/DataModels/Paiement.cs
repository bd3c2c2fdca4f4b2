/*
 * Holds one payment of an invoice, tied to it by CodeFacture. Unlike the invoice's calendar dates,
 * its dates are DateTime values with a time of day, which Program.cs prints to the minute.
 */
using Lordaren.LegacyV5.InterServices.Facturation.StrongIds;

namespace Lordaren.LegacyV5.InterServices.Facturation.DataModels;

/// <summary>
/// Payment of an invoice.
/// </summary>
public class Paiement
{
    public PaiementId? Id { get; set; }

    public FactureId CodeFacture { get; set; } = null!;

    public DateTime? DtPaiement { get; set; }

    public decimal MontantPaye { get; set; }

    public string? CdTypePaiement { get; set; }

    public DateTime? DtValidation { get; set; }

    public string? CdTypeValidation { get; set; }

    public int? CdBordereau { get; set; }

    public string? Detail { get; set; }

    public bool EstAutomatique { get; set; }

    public string? Origine { get; set; }

    public DateTime? DtConstatIncidentPaiement { get; set; }
}
