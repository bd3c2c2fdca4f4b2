namespace Lordaren.Facturation.Converters;

/// <summary>
/// Converts a kind of billing piece to the code stored in TypeFacture and ParentTypePiece, and
/// back; no kind stands for no code.
/// </summary>
public static class TypePieceFacturationConverter
{
    private const string FACTURE = "F";
    private const string AVOIR = "A";

    public static string? ToString(TypePieceFacturation? typePiece) => typePiece switch
    {
        null => null,
        TypePieceFacturation.Facture => FACTURE,
        TypePieceFacturation.Avoir => AVOIR,
        _ => throw new ArgumentOutOfRangeException(nameof(typePiece), typePiece, null)
    };

    public static TypePieceFacturation? ToTypePiece(string? code) => code switch
    {
        null => null,
        FACTURE => TypePieceFacturation.Facture,
        AVOIR => TypePieceFacturation.Avoir,
        _ => throw new ArgumentOutOfRangeException(nameof(code), code, null)
    };
}
