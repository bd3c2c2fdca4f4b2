/*
 * Maps a VAT sector keyed by an integer identifier, holding its rate and a validity period whose
 * end date may be absent; tariffs point to it through CdSecteurTVA.
 */
using GallaTor.Domain.Entities;


namespace Lordaren.LegacyV5.InterServices.Facturation.Entities;


public class SecteurTvaEntityKey : IEntityKey
{
    public Int32 IdSecteurTVA { get; set; }
}


public class SecteurTvaEntity : SecteurTvaEntityKey, IEntity
{
    public String? CdComptabilite { get; set; }
    public String? CodeTVA { get; set; }
    public Decimal TauxTVA { get; set; }
    public String? Libelle { get; set; }
    public DateTime DtDebValidite { get; set; }
    public DateTime? DtFinValidite { get; set; }
    public String? TypeSecteurTVA { get; set; }
    
}
