namespace Lordaren.Facturation;

/// <summary>
/// The kinds of billing piece.
/// </summary>
public enum TypePieceFacturation
{
    Facture,
    Avoir
}
