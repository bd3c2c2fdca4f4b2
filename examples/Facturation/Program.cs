// A caller's part: build the container over two SQLite files, create the INTER_SERVICES tables,
// add a price and an invoice, read the invoice back, and check both databases' versions.
using Dapper;
using GallaTor.Data.Repositories;
using GallaTor.Data.SqlServer;
using GallaTor.Mapping;
using Lordaren.Core.Data;
using Lordaren.Facturation;
using Lordaren.LegacyV5.Ede.Data;
using Lordaren.LegacyV5.InterServices.Data;
using Lordaren.LegacyV5.InterServices.Facturation.DataModels;
using Lordaren.LegacyV5.InterServices.Facturation.Mappings;
using Lordaren.LegacyV5.InterServices.Facturation.Repositories;
using Lordaren.LegacyV5.InterServices.Facturation.StrongIds;
using Lordaren.LegacyV5.InterServices.Facturation.ValueObjects;
using Microsoft.Data.Sqlite;
using Microsoft.Extensions.DependencyInjection;

// Both database files go into one fresh temporary folder, which the last line deletes with
// everything in it.
var folder = Directory.CreateTempSubdirectory("facturation-").FullName;
var interServices = Path.Combine(folder, "inter_services.db");
var ede = Path.Combine(folder, "ede.db");

// Runs a whole SQL script on a file through a connection of its own, which Dapper opens for the
// call. Pooling=False makes disposing the connection close the file instead of keeping it in a
// pool, so the folder can be deleted at the end.
void Execute(string file, string sql)
{
    using var connection = new SqliteConnection($"Data Source={file};Pooling=False");
    connection.Execute(sql);
}

// The schema is read from the Data folder beside the program and has to exist before the rows
// below can be inserted.
Execute(interServices, File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", "InterServicesSchema.sql")));
// Seeds VAT sector 1 and reference ORG/VET/V1, which the price below names through SecteurTvaId(1)
// and ReferenceArticleId, plus the version properties for the check at the end.
Execute(interServices, """
    INSERT INTO FAC_SECTEUR_TVA (IdSecteurTVA, CodeTVA, TauxTVA, Libelle, DtDebValidite) VALUES (1, 'N', 20, 'Taux normal', '2020-01-01');
    INSERT INTO FAC_CATEGORIE_ARTICLE (CdOrganisme, IdCategorie, LibCategorie) VALUES ('ORG', 'VET', 'Visites');
    INSERT INTO FAC_REFERENCE_ARTICLE (CdOrganisme, CdCategorie, IdReference, LibReference, EstArticleCotisation) VALUES ('ORG', 'VET', 'V1', 'Visite sanitaire', 0);
    INSERT INTO EXTENDED_PROPERTIES (name, value) VALUES ('DB_VERSION', '5.4'), ('DtMaj_Version', '2024-06-30');
    """);
// The EDE file holds only its version properties, because here it serves only the version check.
Execute(ede, """
    CREATE TABLE EXTENDED_PROPERTIES (name TEXT PRIMARY KEY, value TEXT);
    INSERT INTO EXTENDED_PROPERTIES (name, value) VALUES ('DB_Version', '3.1'), ('DtMaj_Version', '2023-01-15');
    """);

// Each database's worker is registered as SqlServerDapperWorker under a key from
// LordarenDatabases, so code that asks for the keyed worker by database name gets the one for its
// file. Being scoped, that worker is shared by everything resolved from the same scope.
var services = new ServiceCollection()
    .AddSingleton<IMapper>(new Mapper(typeof(FactureEntityProfile).Assembly))
    .AddScoped<IRepositoryServicesAggregate, RepositoryServicesAggregate>()
    .AddKeyedScoped<SqlServerDapperWorker>(LordarenDatabases.InterServicesOld,
        (sp, _) => new InterServicesOldDapperDataWorker(new SqlServerConnectionString($"Data Source={interServices}"), sp))
    .AddKeyedScoped<SqlServerDapperWorker>(LordarenDatabases.EdeOld,
        (sp, _) => new EdeOldDapperDataWorker(new SqlServerConnectionString($"Data Source={ede}"), sp))
    .AddScoped<ArticleRepository>()
    .AddScoped<IFactureRepository, FactureRepository>()
    .AddScoped<ITarifArticleRepository, TarifArticleRepository>()
    .AddScoped<IPaiementRepository, PaiementRepository>()
    .AddScoped<IDiminutionRepository, DiminutionRepository>()
    .AddScoped<InterServicesOldDapperDataChecker>()
    .AddScoped<EdeOldDapperDataChecker>()
    .BuildServiceProvider();
// Every repository and checker below comes from this one scope, so they use one worker per
// database.
var scope = services.CreateScope();
var provider = scope.ServiceProvider;

// The price has to be written before the invoice, because its returned key becomes the line's
// CdTarifArticle.
var tarifId = await provider.GetRequiredService<ITarifArticleRepository>().InsertGetKeyAsync(new TarifArticle
{
    Libelle = "Visite sanitaire",
    MontantUnitHT = 45m,
    DtDebValidite = new DateTime(2024, 1, 1),
    Remisable = true,
    CdSecteurTVA = new SecteurTvaId(1),
    CodeReferenceArticle = new ReferenceArticleId("ORG", "VET", "V1")
});

// The children of a new invoice name it by a placeholder id; the repository stamps the real one.
var nouvelle = new FactureId(0);
// The caller supplies totals that agree. Two visits at 45 give 90 HT, and 20 % gives 18 TVA and
// 108 TTC. Taking off the reduction of 10, 2 and 12 leaves 80, 16 and 96. Taking off the 50 paid
// leaves 46 to pay.
var facture = await provider.GetRequiredService<IFactureRepository>().InsertGetDataModelAsync(new Facture
{
    Annee = "2024",
    NumOrdre = 1,
    CdOrganisme = "ORG",
    DtCreation = new DateOnly(2024, 7, 1),
    DtValeur = new DateOnly(2024, 7, 1),
    TypeFacture = TypePieceFacturation.Facture,
    Destinataire1 = "GAEC des Prés",
    NetHT = 90m, NetTVA = 18m, NetTTC = 108m,
    DiminutionHT = 10m, DiminutionTVA = 2m, DiminutionTTC = 12m,
    TotalHT = 80m, TotalTVA = 16m, TotalTTC = 96m, TotalPaye = 50m, ResteAPayer = 46m,
    Articles = [new Article { CodeFacture = nouvelle, CdTarifArticle = tarifId, NbElements = 2m, Observations = "Deux visites" }],
    Paiements = [new Paiement { CodeFacture = nouvelle, MontantPaye = 50m, CdTypePaiement = "CHQ", DtPaiement = new DateTime(2024, 7, 5, 10, 0, 0) }],
    Diminutions = [new Diminution { CodeFacture = nouvelle, Total = new Montant(10m, 2m, 12m), NbUbe = 1m, Commentaire = "Remise fidélité" }]
}) ?? throw new InvalidOperationException("The invoice was not written.");

// The ! relies on the invoice given back carrying its generated Id.
Console.WriteLine($"Facture {facture.Id!.FId} ({facture.TypeFacture}) du {facture.DtCreation:yyyy-MM-dd} pour {facture.Destinataire1}");
Console.WriteLine($"  Totaux: HT {facture.TotalHT} TVA {facture.TotalTVA} TTC {facture.TotalTTC}, payé {facture.TotalPaye}, reste {facture.ResteAPayer}");
foreach (var article in facture.Articles)
{
    // Each line is expected to come back with its price; its VAT sector and category may be
    // missing, and then they print as empty.
    var tarif = article.TarifArticle!;
    Console.WriteLine($"  Ligne {article.Id!.AId}: {article.NbElements} x {tarif.Libelle} à {tarif.MontantUnitHT} HT, "
        + $"TVA {tarif.SecteurTva?.Libelle} {tarif.SecteurTva?.TauxTva} %, catégorie {tarif.ReferenceArticle?.CategorieArticle?.LibCategorie}");
}
foreach (var paiement in facture.Paiements)
    Console.WriteLine($"  Paiement {paiement.Id!.PId}: {paiement.MontantPaye} par {paiement.CdTypePaiement} le {paiement.DtPaiement:yyyy-MM-dd HH:mm}");
foreach (var diminution in facture.Diminutions)
    Console.WriteLine($"  Diminution {diminution.Id!.DId}: HT {diminution.Total.HT} TVA {diminution.Total.Tva} TTC {diminution.Total.Ttc} ({diminution.Commentaire})");

// A checker may give null for a database holding no version, and then the version prints as empty.
var interVersion = await provider.GetRequiredService<InterServicesOldDapperDataChecker>().CheckAsync();
var edeVersion = await provider.GetRequiredService<EdeOldDapperDataChecker>().CheckAsync();
Console.WriteLine($"INTER_SERVICES: version {interVersion?.Version} du {interVersion?.UpdateDate:yyyy-MM-dd}");
Console.WriteLine($"EDE: version {edeVersion?.Version} du {edeVersion?.UpdateDate:yyyy-MM-dd}");

// The scope is disposed first, then the provider, so what they created is released before the
// folder and its database files are deleted.
scope.Dispose();
services.Dispose();
Directory.Delete(folder, true);
