/*
 * Exercises the payment and reduction repositories against a fresh Billing instance for each test,
 * created with the test object and disposed after it. The constructor inserts one invoice whose
 * payment and reduction lists have been emptied, and every test writes rows tied to that invoice's
 * key. Results are then checked either by reloading the invoice through ReadFacture or by querying
 * FAC_DIMINUTION directly. The batch tests expect a partly failing batch to return false and leave
 * the table as it was.
 */
using Lordaren.LegacyV5.InterServices.Facturation.DataModels;
using Lordaren.LegacyV5.InterServices.Facturation.Repositories;
using Lordaren.LegacyV5.InterServices.Facturation.StrongIds;
using Lordaren.LegacyV5.InterServices.Facturation.ValueObjects;

namespace Lordaren.LegacyV5.Tests;

public sealed class PaiementDiminutionRepositoryTests : IDisposable
{
    private readonly Billing _billing = new();
    private readonly FactureId _facture;

    public PaiementDiminutionRepositoryTests()
    {
        var facture = Billing.NewFacture();
        // Emptying both lists means the tests only count rows they insert themselves.
        facture.Paiements.Clear();
        facture.Diminutions.Clear();
        // .Result blocks here because a constructor cannot await; the returned key is what every
        // inserted row and ReadFacture use.
        _facture = _billing.Get<IFactureRepository>().InsertGetKeyAsync(facture).Result!;
    }

    /// <summary>
    /// Reloads the invoice on each call, so assertions see what was stored rather than the objects
    /// the test has changed in memory.
    /// </summary>
    private Task<Facture?> ReadFacture() => _billing.Get<IFactureRepository>().GetByIdAsync(_facture);

    public void Dispose() => _billing.Dispose();

    [Fact]
    public async Task Payments_inserted_changed_and_deleted_in_batches_are_seen_through_their_invoice()
    {
        var paiements = _billing.Get<IPaiementRepository>();

        Assert.True(await paiements.InsertManyAsync(new[] { 10m, 20m, 30m }.Select(m => Billing.NewPaiement(_facture, m))));
        var lus = (await ReadFacture())!.Paiements;
        // Order() sorts the amounts so the assertion does not depend on the order in which
        // payments come back.
        Assert.Equal([10m, 20m, 30m], lus.Select(p => p.MontantPaye).Order());

        lus.ForEach(p => p.MontantPaye += 1m);
        Assert.True(await paiements.UpdateManyAsync(lus));
        Assert.Equal([11m, 21m, 31m], (await ReadFacture())!.Paiements.Select(p => p.MontantPaye).Order());

        // One existing id plus an unknown id 999: the call returns false and the next line shows
        // all three payments remain, so the existing one was not deleted either.
        Assert.False(await paiements.DeleteManyAsync([lus[0].Id!, new PaiementId(999)]));
        Assert.Equal(3, (await ReadFacture())!.Paiements.Count);
        Assert.True(await paiements.DeleteManyAsync(lus.Select(p => p.Id!)));
        Assert.Empty((await ReadFacture())!.Paiements);
    }

    [Fact]
    public async Task A_reduction_total_is_stored_in_its_three_columns_and_read_back_whole()
    {
        var diminutions = _billing.Get<IDiminutionRepository>();

        Assert.True(await diminutions.InsertAsync(new Diminution { CodeFacture = _facture, Total = new Montant(10m, 2m, 12m), NbUbe = 1.5m }));
        // Reads the raw row to show the Montant is split across the HT, TVA and TTC columns, here
        // 10, 2 and 12.
        Assert.Equal("10|2|12", _billing.Scalar<string>("SELECT MontantHT || '|' || MontantTVA || '|' || MontantTTC FROM FAC_DIMINUTION"));
        var diminution = Assert.Single((await ReadFacture())!.Diminutions);
        Assert.Equal((new Montant(10m, 2m, 12m), 1.5m), (diminution.Total, diminution.NbUbe));

        diminution.Total = new Montant(20m, 4m, 24m);
        Assert.True(await diminutions.UpdateAsync(diminution));
        Assert.Equal(new Montant(20m, 4m, 24m), Assert.Single((await ReadFacture())!.Diminutions).Total);
        Assert.True(await diminutions.DeleteAsync(diminution.Id!));
        Assert.Empty((await ReadFacture())!.Diminutions);
    }

    [Fact]
    public async Task Reduction_batches_write_all_or_nothing()
    {
        var diminutions = _billing.Get<IDiminutionRepository>();
        _billing.RefuseNegativeReductions();
        Diminution New(decimal nbUbe) => new() { CodeFacture = _facture, Total = new Montant(1m, 0.2m, 1.2m), NbUbe = nbUbe };

        // The second item has NbUbe -1, which the refusal set up above rejects; the count of 0 on
        // the next line shows the valid first item was not kept either.
        Assert.False(await diminutions.InsertManyAsync([New(1m), New(-1m)]));
        Assert.Equal(0, _billing.Count("FAC_DIMINUTION"));
        Assert.True(await diminutions.InsertManyAsync([New(1m), New(2m)]));
        var lues = (await ReadFacture())!.Diminutions;
        lues.ForEach(d => d.Commentaire = "batch");
        Assert.True(await diminutions.UpdateManyAsync(lues));
        Assert.Equal(2, _billing.Scalar<long>("SELECT COUNT(*) FROM FAC_DIMINUTION WHERE Commentaire = 'batch'"));
        Assert.True(await diminutions.DeleteManyAsync(lues.Select(d => d.Id!)));
        Assert.Equal(0, _billing.Count("FAC_DIMINUTION"));
    }
}
