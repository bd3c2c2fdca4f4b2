namespace Lordaren.LegacyV5.InterServices.Facturation.ValueObjects;

/// <summary>
/// An amount excluding tax, its tax, and the amount including tax.
/// </summary>
public sealed record Montant(decimal HT, decimal Tva, decimal Ttc);
