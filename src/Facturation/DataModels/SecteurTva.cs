using Lordaren.LegacyV5.InterServices.Facturation.StrongIds;

namespace Lordaren.LegacyV5.InterServices.Facturation.DataModels;

/// <summary>
/// VAT sector: a rate and its period of validity.
/// </summary>
public class SecteurTva
{
    public SecteurTvaId? Id { get; set; }

    public string? CdComptabilite { get; set; }

    public string? CodeTva { get; set; }

    public decimal TauxTva { get; set; }

    public string? Libelle { get; set; }

    public DateTime DtDebValidite { get; set; }

    public DateTime? DtFinValidite { get; set; }

    public string? TypeSecteurTva { get; set; }
}
