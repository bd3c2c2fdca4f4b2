namespace Lordaren.LegacyV5.InterServices.Facturation.StrongIds;

/// <summary>
/// Strong id of a payment.
/// </summary>
public sealed record PaiementId(int PId);
