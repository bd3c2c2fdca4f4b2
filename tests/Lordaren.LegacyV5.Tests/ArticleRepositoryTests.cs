/*
 * Tests the article repository against new database files for each test. xUnit builds a new
 * instance per test, and so a new Billing, whose single scope gives every repository here the same
 * scoped services. The constructor first stores, through the invoice repository, one invoice with
 * one line on price 1. Every test therefore starts from exactly one FAC_ARTICLE row, whose
 * Observations is "on price 1", and counts or reads relative to it. Dispose deletes the files
 * after each test.
 */
using Lordaren.Facturation;
using Lordaren.LegacyV5.InterServices.Facturation.Repositories;
using Lordaren.LegacyV5.InterServices.Facturation.StrongIds;

namespace Lordaren.LegacyV5.Tests;

public sealed class ArticleRepositoryTests : IDisposable
{
    private readonly Billing _billing = new();
    /// <summary>
    /// Key of the invoice that every new line is attached to; set once, in the constructor.
    /// </summary>
    private readonly FactureId _facture;

    public ArticleRepositoryTests()
    {
        // A constructor cannot await, so it blocks on Result. The invoice gets only price 1, so
        // each test sees one existing line rather than the factory's default two.
        _facture = _billing.Get<IFactureRepository>().InsertGetKeyAsync(Billing.NewFacture(prices: 1)).Result!;
    }

    /// <summary>
    /// Resolved from the one scope on each use, so it is the same repository instance throughout a
    /// test.
    /// </summary>
    private IArticleRepository Articles => _billing.Get<IArticleRepository>();

    public void Dispose() => _billing.Dispose();

    [Fact]
    public async Task A_line_added_to_an_invoice_comes_back_with_its_price_and_its_invoice_date_and_type()
    {
        // The new line goes on price 2 while the invoice's own line is on price 1, so the price
        // graph read back below can only come from the new line.
        var article = await Articles.InsertGetDataModelAsync(Billing.NewArticle(_facture, 2));

        Assert.NotNull(article);
        // The parent's date and type come from the invoice stored in the constructor, which
        // Billing.NewFacture dates 2024-03-15.
        Assert.Equal((new DateOnly(2024, 3, 15), TypePieceFacturation.Facture), (article.ParentDtCreation, article.ParentTypePiece));
        // Price 2 is seeded as "Night visit", on VAT sector 1 ("Normal") and under the only seeded
        // category ("Services").
        Assert.Equal(("Night visit", "Normal", "Services"),
            (article.TarifArticle!.Libelle, article.TarifArticle.SecteurTva!.Libelle, article.TarifArticle.ReferenceArticle!.CategorieArticle!.LibCategorie));
        var all = await Articles.GetAllAsync();
        // Both the constructor's line (price 1) and the new one (price 2) come back; Order makes
        // the check independent of row order.
        Assert.Equal([1, 2], all.Select(a => a.TarifArticle!.Id!.TaId).Order());
        Assert.All(all, a => Assert.Equal(TypePieceFacturation.Facture, a.ParentTypePiece));
    }

    [Fact]
    public async Task Lines_are_inserted_changed_and_deleted_one_by_one_and_in_batches()
    {
        Assert.True(await Articles.InsertManyAsync([Billing.NewArticle(_facture, 1), Billing.NewArticle(_facture, 2)]));
        var id = (await Articles.InsertGetKeyAsync(Billing.NewArticle(_facture, 2)))!;
        Assert.True(await Articles.InsertAsync(Billing.NewArticle(_facture, 1)));
        // With the constructor's line there are now five rows; leaving out the one with key id
        // keeps four.
        var lines = (await Articles.GetAllAsync()).Where(a => a.Id != id).ToList();
        Assert.Equal(4, lines.Count);

        lines.ForEach(a => a.Observations = "batch");
        // Only these four lines get "batch". The line with key id is changed separately through
        // UpdateAsync and must not count in the total of 4 checked below.
        Assert.True(await Articles.UpdateManyAsync(lines));
        var single = (await Articles.GetByIdAsync(id))!;
        single.TauxRemise = 0.1m;
        Assert.True(await Articles.UpdateAsync(single));
        // UpdateGetDataModelAsync writes again and hands back the stored model, which must still
        // carry the rate set just before.
        Assert.Equal(0.1m, (await Articles.UpdateGetDataModelAsync(single))!.TauxRemise);
        Assert.Equal(4, _billing.Scalar<long>("SELECT COUNT(*) FROM FAC_ARTICLE WHERE Observations = 'batch'"));

        // lines includes the constructor's line, so deleting the batch and then id empties the
        // table, as the count of 0 below checks.
        Assert.True(await Articles.DeleteManyAsync(lines.Select(a => a.Id!)));
        Assert.True(await Articles.DeleteAsync(id));
        Assert.Equal(0, _billing.Count("FAC_ARTICLE"));
    }

    [Fact]
    public async Task Writes_to_an_unknown_line_fail_and_their_batch_writes_nothing()
    {
        // The constructor's line is the only row, so Single finds exactly one.
        var known = (await Articles.GetAllAsync()).Single();
        var unknown = Billing.NewArticle(_facture, 1);
        // No line has key 999, so any write that carries this key has no row to update or delete.
        unknown.Id = new ArticleId(999);
        known.Observations = unknown.Observations = "changed";

        Assert.False(await Articles.UpdateAsync(unknown));
        Assert.Null(await Articles.UpdateGetDataModelAsync(unknown));
        // The change to the known line would succeed on its own; the false result and the final
        // check show that the batch undid it.
        Assert.False(await Articles.UpdateManyAsync([known, unknown]));
        Assert.False(await Articles.DeleteManyAsync([known.Id!, unknown.Id]));

        // Neither failed batch left a trace: the one row still holds the text NewArticle gave it
        // and has not been deleted.
        Assert.Equal("on price 1", _billing.Scalar<string>("SELECT Observations FROM FAC_ARTICLE"));
    }

    [Fact]
    public async Task A_line_whose_price_is_missing_still_loads_without_its_price()
    {
        // Price 42 is not among the seeded prices 1 and 2, yet the insert still returns a key.
        var id = (await Articles.InsertGetKeyAsync(Billing.NewArticle(_facture, 42)))!;

        var article = await Articles.GetByIdAsync(id);

        Assert.Equal(42, article!.CdTarifArticle!.TaId);
        // The key column keeps 42, while the price object, which has no row to load from, stays
        // null.
        Assert.Null(article.TarifArticle);
    }
}
