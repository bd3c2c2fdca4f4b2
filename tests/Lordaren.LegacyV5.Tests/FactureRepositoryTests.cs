/*
 * Tests the invoice repository as the owner of a whole graph: an invoice with its lines, payment
 * and reduction is inserted, read, updated and deleted together. The tests check both the models
 * handed back and the rows left in the tables, read through Billing's own connections. Failures
 * come from a trigger that refuses a negative reduction, or from keys (999) that match no row. The
 * counts afterwards show that a failed call, or a batch that holds one failure, writes nothing.
 * Each test starts from the seeded prices and no invoice.
 */
using Lordaren.Facturation;
using Lordaren.LegacyV5.InterServices.Facturation.Repositories;
using Lordaren.LegacyV5.InterServices.Facturation.StrongIds;
using Lordaren.LegacyV5.InterServices.Facturation.ValueObjects;

namespace Lordaren.LegacyV5.Tests;

public sealed class FactureRepositoryTests : IDisposable
{
    private readonly Billing _billing = new();

    private IFactureRepository Factures => _billing.Get<IFactureRepository>();

    public void Dispose() => _billing.Dispose();

    [Fact]
    public async Task An_invoice_inserted_whole_comes_back_with_its_children_and_price_graph()
    {
        // NewFacture's default graph: lines on prices 1 and 2, one payment of 50 and one
        // reduction.
        var facture = await Factures.InsertGetDataModelAsync(Billing.NewFacture());

        Assert.NotNull(facture);
        Assert.Equal(TypePieceFacturation.Facture, facture.TypeFacture);
        Assert.Equal(new DateOnly(2024, 3, 15), facture.DtCreation);
        // Order removes any dependence on the order in which the lines come back.
        Assert.Equal([1, 2], facture.Articles.Select(a => a.TarifArticle!.Id!.TaId).Order());
        Assert.All(facture.Articles, a =>
        {
            // The lines were built with key 0 and must come back under the new invoice's key.
            Assert.Equal(facture.Id, a.CodeFacture);
            Assert.Equal(20m, a.TarifArticle!.SecteurTva!.TauxTva);
            Assert.Equal("Services", a.TarifArticle.ReferenceArticle!.CategorieArticle!.LibCategorie);
        });
        var paiement = Assert.Single(facture.Paiements);
        // The payment keeps its time of day, 14:30, unlike the calendar dates, which are stored at
        // midnight.
        Assert.Equal((50m, new DateTime(2024, 4, 2, 14, 30, 0)), (paiement.MontantPaye, paiement.DtPaiement));
        Assert.Equal(new Montant(10m, 2m, 12m), Assert.Single(facture.Diminutions).Total);
    }

    [Fact]
    public async Task A_failing_child_write_leaves_no_invoice_behind_and_a_batch_writes_all_or_none()
    {
        // From here on, any reduction with a negative NbUbe aborts its insert.
        _billing.RefuseNegativeReductions();

        // The invoice and its other children would be valid alone; a null key means the whole
        // graph was refused.
        Assert.Null(await Factures.InsertGetKeyAsync(Billing.NewFacture(nbUbe: -1m)));
        // The first invoice of the batch is valid, yet the batch returns false.
        Assert.False(await Factures.InsertManyAsync([Billing.NewFacture(), Billing.NewFacture(nbUbe: -1m)]));
        // Summed so that one assertion covers three tables: neither the single insert nor the
        // batch left an invoice, a line or a payment.
        Assert.Equal(0, _billing.Count("FAC_FACTURE") + _billing.Count("FAC_ARTICLE") + _billing.Count("FAC_PAIEMENT"));

        Assert.True(await Factures.InsertManyAsync([Billing.NewFacture(), Billing.NewFacture()]));
        Assert.True(await Factures.InsertAsync(Billing.NewFacture()));
        // Two invoices by batch and one alone, each with the default two lines and one reduction,
        // give 3, 6 and 3.
        Assert.Equal((3, 6, 3), (_billing.Count("FAC_FACTURE"), _billing.Count("FAC_ARTICLE"), _billing.Count("FAC_DIMINUTION")));
    }

    [Fact]
    public async Task GetAllAsync_gives_each_invoice_its_own_children()
    {
        await Factures.InsertAsync(Billing.NewFacture("first"));
        // The second invoice has a single line on price 2, so its children differ from those of
        // the first.
        await Factures.InsertAsync(Billing.NewFacture("second", prices: 2));

        var factures = await Factures.GetAllAsync();

        Assert.Equal(["first", "second"], factures.Select(f => f.Observations).Order());
        var second = factures.Single(f => f.Observations == "second");
        // 60.5 is the amount seeded for price 2, so this line was not taken from the first
        // invoice.
        Assert.Equal(60.5m, Assert.Single(second.Articles).TarifArticle!.MontantUnitHT);
        // Each invoice must have exactly one payment, and that payment must point back to its own
        // invoice.
        Assert.All(factures, f => Assert.Equal(f.Id, Assert.Single(f.Paiements).CodeFacture));
        Assert.All(factures.SelectMany(f => f.Articles), a => Assert.Equal("Normal", a.TarifArticle!.SecteurTva!.Libelle));
    }

    [Fact]
    public async Task A_price_whose_VAT_sector_is_absent_still_loads_without_its_sector()
    {
        // Price 3 points to VAT sector 99, which is not seeded.
        _billing.Execute("INSERT INTO FAC_TARIF_ARTICLE (IdTarifArticle, MontantUnitHT, DtDebValidite, Remisable, CdSecteurTVA) VALUES (3, 9, '2020-01-01', 0, 99)");

        var facture = await Factures.InsertGetDataModelAsync(Billing.NewFacture(prices: 3));

        var tarif = Assert.Single(facture!.Articles).TarifArticle;
        // The price still loads with its amount and the sector key 99, even though no sector row
        // matches.
        Assert.Equal((9m, 99), (tarif!.MontantUnitHT, tarif.CdSecteurTVA.StId));
        Assert.Null(tarif.SecteurTva);
    }

    [Fact]
    public async Task Calendar_dates_are_stored_at_midnight()
    {
        var nouvelle = Billing.NewFacture();
        // Set on top of the factory's creation date, so the stored form of two different dates is
        // checked.
        nouvelle.DtMiseEnFact = new DateOnly(2024, 4, 1);
        await Factures.InsertAsync(nouvelle);

        // Both dates are stored as text with a zero time; the || concatenation reads both from the
        // single invoice row in one query.
        Assert.Equal("2024-03-15 00:00:00|2024-04-01 00:00:00",
            _billing.Scalar<string>("SELECT DtCreation || '|' || DtMiseEnFact FROM FAC_FACTURE"));
    }

    [Fact]
    public async Task UpdateAsync_writes_the_invoice_and_its_children()
    {
        var facture = (await Factures.InsertGetDataModelAsync(Billing.NewFacture()))!;
        facture.Observations = "changed";
        // Children change alongside the invoice, so one UpdateAsync must write three tables.
        facture.Paiements[0].MontantPaye = 70m;
        facture.Diminutions[0].Total = new Montant(5m, 1m, 6m);

        Assert.True(await Factures.UpdateAsync(facture));

        // Read back from the database rather than relying on the model that was passed in.
        var relue = (await Factures.GetByIdAsync(facture.Id!))!;
        Assert.Equal(("changed", 70m), (relue.Observations, relue.Paiements[0].MontantPaye));
        Assert.Equal(new Montant(5m, 1m, 6m), relue.Diminutions[0].Total);
        // The line is then found again by its key rather than by its position in Articles.
        relue.Articles[0].NbElements = 5m;
        Assert.Equal(5m, (await Factures.UpdateGetDataModelAsync(relue))!.Articles.Single(a => a.Id == relue.Articles[0].Id).NbElements);
    }

    [Fact]
    public async Task An_update_whose_child_is_unknown_changes_nothing_and_fails_its_batch()
    {
        var first = (await Factures.InsertGetDataModelAsync(Billing.NewFacture()))!;
        var second = (await Factures.InsertGetDataModelAsync(Billing.NewFacture()))!;
        first.Observations = second.Observations = "changed";
        // Payment 999 matches no row, so any update of second must fail as a whole.
        second.Paiements[0].Id = new PaiementId(999);

        Assert.False(await Factures.UpdateAsync(second));
        Assert.Null(await Factures.UpdateGetDataModelAsync(second));
        // first is valid on its own, yet the batch that joins it with second is refused.
        Assert.False(await Factures.UpdateManyAsync([first, second]));
        // No invoice holds "changed": neither the single update of second nor the batch wrote an
        // invoice row.
        Assert.Equal(0, _billing.Scalar<long>("SELECT COUNT(*) FROM FAC_FACTURE WHERE Observations = 'changed'"));

        // With no unknown child left, the same batch succeeds and both invoices are changed.
        second.Paiements.Clear();
        Assert.True(await Factures.UpdateManyAsync([first, second]));
        Assert.Equal(2, _billing.Scalar<long>("SELECT COUNT(*) FROM FAC_FACTURE WHERE Observations = 'changed'"));
    }

    [Fact]
    public async Task DeleteAsync_removes_the_invoice_and_its_children()
    {
        var id = (await Factures.InsertGetKeyAsync(Billing.NewFacture()))!;
        var other = (await Factures.InsertGetKeyAsync(Billing.NewFacture()))!;

        Assert.True(await Factures.DeleteAsync(id));

        Assert.Null(await Factures.GetByIdAsync(id));
        // The invoice table is keyed by IdFacture, and its child tables point to it by CdFacture;
        // each table must hold no row for the deleted key.
        foreach (var table in new[] { "FAC_FACTURE", "FAC_ARTICLE", "FAC_PAIEMENT", "FAC_DIMINUTION" })
            Assert.Equal(0, _billing.Scalar<long>($"SELECT COUNT(*) FROM {table} WHERE {(table == "FAC_FACTURE" ? "IdFacture" : "CdFacture")} = {id.FId}"));
        // The other invoice keeps both of its lines, so the delete touched only one graph.
        Assert.Equal(2, (await Factures.GetByIdAsync(other))!.Articles.Count);
    }

    [Fact]
    public async Task Deleting_an_unknown_invoice_fails_and_a_batch_with_one_deletes_nothing()
    {
        var id = (await Factures.InsertGetKeyAsync(Billing.NewFacture()))!;

        // 999 matches no invoice.
        Assert.False(await Factures.DeleteAsync(new FactureId(999)));
        Assert.False(await Factures.DeleteManyAsync([id, new FactureId(999)]));

        // There is still one invoice with its two lines, one payment and one reduction: the batch
        // that contained 999 deleted nothing, not even the known invoice.
        Assert.Equal((1, 2, 1, 1), (_billing.Count("FAC_FACTURE"), _billing.Count("FAC_ARTICLE"), _billing.Count("FAC_PAIEMENT"), _billing.Count("FAC_DIMINUTION")));
        // The same key alone deletes, and its lines go with it.
        Assert.True(await Factures.DeleteManyAsync([id]));
        Assert.Equal(0, _billing.Count("FAC_ARTICLE"));
    }
}
