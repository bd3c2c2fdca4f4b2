/*
 * Holds one reduction of an invoice, tied to the invoice by CodeFacture: its HT, TVA and TTC
 * amounts as one Montant, a count and a comment.
 */
using Lordaren.LegacyV5.InterServices.Facturation.StrongIds;
using Lordaren.LegacyV5.InterServices.Facturation.ValueObjects;

namespace Lordaren.LegacyV5.InterServices.Facturation.DataModels;

/// <summary>
/// Price reduction on an invoice.
/// </summary>
public class Diminution
{
    public DiminutionId? Id { get; set; }

    public FactureId CodeFacture { get; set; } = null!;

    public Montant Total { get; set; } = null!;

    public decimal NbUbe { get; set; }

    public string? EspeceCVO { get; set; }

    public string? Commentaire { get; set; }
}
