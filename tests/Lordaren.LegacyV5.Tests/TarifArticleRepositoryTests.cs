/*
 * Checks the price repository on a fresh Billing for each test, with NewTarif building a price
 * tied to VAT sector 1 and article reference ORG/CAT/REF. Reads are expected to return SecteurTva
 * and ReferenceArticle loaded, and the counts of 3 assume two prices exist before each test
 * starts.
 */
using Lordaren.LegacyV5.InterServices.Facturation.DataModels;
using Lordaren.LegacyV5.InterServices.Facturation.Repositories;
using Lordaren.LegacyV5.InterServices.Facturation.StrongIds;

namespace Lordaren.LegacyV5.Tests;

public sealed class TarifArticleRepositoryTests : IDisposable
{
    private readonly Billing _billing = new();

    private ITarifArticleRepository Tarifs => _billing.Get<ITarifArticleRepository>();

    public void Dispose() => _billing.Dispose();

    private static TarifArticle NewTarif() => new()
    {
        Libelle = "Call-out",
        MontantUnitHT = 12.25m,
        DtDebValidite = new DateTime(2024, 1, 1),
        CdSecteurTVA = new SecteurTvaId(1),
        CodeReferenceArticle = new ReferenceArticleId("ORG", "CAT", "REF")
    };

    [Fact]
    public async Task A_price_inserted_on_a_sector_and_a_reference_comes_back_with_both()
    {
        var inserted = await Tarifs.InsertGetDataModelAsync(NewTarif());

        var tarif = await Tarifs.GetByIdAsync(inserted!.Id!);
        // The rate 20 and label Visit are not set by NewTarif; they come from the sector and
        // reference rows the price points to.
        Assert.Equal((12.25m, 20m, "Visit"), (tarif!.MontantUnitHT, tarif.SecteurTva!.TauxTva, tarif.ReferenceArticle!.LibReference));
        Assert.Equal(new ReferenceArticleId("ORG", "CAT", "REF"), inserted.ReferenceArticle!.Id);
        Assert.Equal(3, (await Tarifs.GetAllAsync()).Count(t => t.SecteurTva is not null && t.ReferenceArticle is not null));
    }

    [Fact]
    public async Task Prices_are_inserted_changed_and_deleted()
    {
        Assert.True(await Tarifs.InsertAsync(NewTarif()));
        var tarif = (await Tarifs.GetByIdAsync((await Tarifs.InsertGetKeyAsync(NewTarif()))!))!;
        tarif.MontantUnitHT = 15m;
        Assert.True(await Tarifs.UpdateAsync(tarif));
        tarif.Libelle = "Changed";
        // The pattern match turns a null result into a default tuple, so the assertion fails
        // instead of throwing; Normal is the loaded sector's label.
        Assert.Equal((15m, "Changed", "Normal"), ((await Tarifs.UpdateGetDataModelAsync(tarif)) is { } t ? (t.MontantUnitHT, t.Libelle, t.SecteurTva!.Libelle) : default));

        Assert.True(await Tarifs.DeleteAsync(tarif.Id!));
        Assert.Null(await Tarifs.GetByIdAsync(tarif.Id!));
        tarif.Id = new TarifArticleId(999);
        // Updating an id with no row returns null rather than throwing.
        Assert.Null(await Tarifs.UpdateGetDataModelAsync(tarif));
        // Two inserts minus one delete, plus the two rows already present, gives 3.
        Assert.Equal(3, _billing.Count("FAC_TARIF_ARTICLE"));
    }
}
