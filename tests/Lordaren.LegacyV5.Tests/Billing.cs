/*
 * Creates two SQLite database files in a new temporary folder for each test, and a
 * dependency-injection container whose keyed workers are given those files. It keeps one scope, so
 * every Get returns the same scoped repositories, workers and checkers. The constructor runs the
 * schema script and seeds rows before it builds the container. Execute, Scalar and Count use short
 * connections of their own, outside the workers, to set up data and to check what the repositories
 * wrote. The static factories build the invoice, line and payment models that the tests store.
 */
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

namespace Lordaren.LegacyV5.Tests;

/// <summary>
/// An INTER_SERVICES and an EDE database in a temporary folder, with the container a caller
/// builds over them. INTER_SERVICES holds one VAT sector (1), one category, one reference and two
/// prices (1 and 2) on them.
/// </summary>
public sealed class Billing : IDisposable
{
    /// <summary>
    /// Key 0, given to the lines, payment and reduction of an invoice that has no key yet; the
    /// invoice tests expect these children back under the stored invoice's key.
    /// </summary>
    public static readonly FactureId NoInvoiceYet = new(0);

    /// <summary>
    /// Each Billing gets its own folder, so no two instances share a database file.
    /// </summary>
    private readonly string _folder = Directory.CreateTempSubdirectory("legacyv5-").FullName;
    private readonly ServiceProvider _services;
    private readonly IServiceScope _scope;

    public Billing()
    {
        InterServicesFile = Path.Combine(_folder, "inter_services.db");
        EdeFile = Path.Combine(_folder, "ede.db");
        // Opening a SQLite connection on a path that does not exist creates the file. This first
        // script therefore creates inter_services.db and its tables, from the copy of
        // Data/InterServicesSchema.sql next to the test binaries.
        Execute(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", "InterServicesSchema.sql")));
        // Seed rows: VAT sector 1 at rate 20, category CAT and reference REF under organism ORG,
        // and price 1 (40, Remisable 1) and price 2 (60.5, Remisable 0). Both prices are on sector
        // 1 and valid from 2020-01-01.
        Execute("""
            INSERT INTO FAC_SECTEUR_TVA (IdSecteurTVA, CodeTVA, TauxTVA, Libelle, DtDebValidite) VALUES (1, 'N', 20, 'Normal', '2020-01-01 00:00:00');
            INSERT INTO FAC_CATEGORIE_ARTICLE (CdOrganisme, IdCategorie, LibCategorie) VALUES ('ORG', 'CAT', 'Services');
            INSERT INTO FAC_REFERENCE_ARTICLE (CdOrganisme, CdCategorie, IdReference, LibReference, EstArticleCotisation) VALUES ('ORG', 'CAT', 'REF', 'Visit', 0);
            INSERT INTO FAC_TARIF_ARTICLE (IdTarifArticle, Libelle, MontantUnitHT, DtDebValidite, CdOrganisme, CdCategorie, CdReference, Remisable, CdSecteurTVA)
                VALUES (1, 'Visit', 40, '2020-01-01 00:00:00', 'ORG', 'CAT', 'REF', 1, 1), (2, 'Night visit', 60.5, '2020-01-01 00:00:00', 'ORG', 'CAT', 'REF', 0, 1);
            """);
        // The EDE file gets only the property table; DataCheckerTests write versions into it.
        Execute("CREATE TABLE EXTENDED_PROPERTIES (name TEXT PRIMARY KEY, value TEXT);", file: EdeFile);

        // The mapper is a singleton built from every profile in the assembly of
        // FactureEntityProfile. Workers are registered under their database key, each with a "Data
        // Source=" string on its own file. ArticleRepository is registered for itself, and
        // IArticleRepository resolves to that same scoped instance.
        _services = new ServiceCollection()
            .AddSingleton<IMapper>(new Mapper(typeof(FactureEntityProfile).Assembly))
            .AddScoped<IRepositoryServicesAggregate, RepositoryServicesAggregate>()
            .AddKeyedScoped<SqlServerDapperWorker>(LordarenDatabases.InterServicesOld,
                (sp, _) => new InterServicesOldDapperDataWorker(new SqlServerConnectionString($"Data Source={InterServicesFile}"), sp))
            .AddKeyedScoped<SqlServerDapperWorker>(LordarenDatabases.EdeOld,
                (sp, _) => new EdeOldDapperDataWorker(new SqlServerConnectionString($"Data Source={EdeFile}"), sp))
            .AddScoped<ArticleRepository>()
            .AddScoped<IArticleRepository>(sp => sp.GetRequiredService<ArticleRepository>())
            .AddScoped<IFactureRepository, FactureRepository>()
            .AddScoped<ITarifArticleRepository, TarifArticleRepository>()
            .AddScoped<IPaiementRepository, PaiementRepository>()
            .AddScoped<IDiminutionRepository, DiminutionRepository>()
            .AddScoped<InterServicesOldDapperDataChecker>()
            .AddScoped<EdeOldDapperDataChecker>()
            .BuildServiceProvider();
        // One scope for the whole life of this object, so all repositories resolved through Get
        // share one scoped worker per database.
        _scope = _services.CreateScope();
    }

    public string InterServicesFile { get; }

    public string EdeFile { get; }

    /// <summary>
    /// Throws when T is not registered, because it uses GetRequiredService.
    /// </summary>
    public T Get<T>() where T : notnull => _scope.ServiceProvider.GetRequiredService<T>();

    /// <summary>
    /// Plain SQL on a database file, beside the library.
    /// </summary>
    public void Execute(string sql, object? parameters = null, string? file = null)
    {
        // Pooling=False releases the file when the connection is disposed, so Dispose can delete
        // the folder. file defaults to the INTER_SERVICES database.
        using var connection = new SqliteConnection($"Data Source={file ?? InterServicesFile};Pooling=False");
        connection.Execute(sql, parameters);
    }

    public T Scalar<T>(string sql)
    {
        // Always reads the INTER_SERVICES file. The ! hides that a query returning no row gives
        // default(T), for example null for string.
        using var connection = new SqliteConnection($"Data Source={InterServicesFile};Pooling=False");
        return connection.ExecuteScalar<T>(sql)!;
    }

    /// <summary>
    /// The table name goes into the SQL text as given.
    /// </summary>
    public long Count(string table) => Scalar<long>($"SELECT COUNT(*) FROM {table}");

    /// <summary>
    /// Makes the database refuse any reduction with a negative number of UBE.
    /// </summary>
    public void RefuseNegativeReductions()
        => Execute("CREATE TRIGGER refuse_reduction BEFORE INSERT ON FAC_DIMINUTION WHEN NEW.NbUbe < 0 BEGIN SELECT RAISE(ABORT, 'refused'); END;");

    /// <summary>
    /// A new invoice with one line on each given price, one payment and one reduction.
    /// </summary>
    public static Facture NewFacture(string observations = "first", decimal nbUbe = 1m, params int[] prices) => new()
    {
        Annee = "2024",
        NumOrdre = 1,
        CdOrganisme = "ORG",
        DtCreation = new DateOnly(2024, 3, 15),
        DtValeur = new DateOnly(2024, 3, 31),
        TypeFacture = TypePieceFacturation.Facture,
        Observations = observations,
        TotalTTC = 120m,
        Articles = [.. (prices.Length == 0 ? [1, 2] : prices).Select(p => NewArticle(NoInvoiceYet, p))],
        Paiements = [NewPaiement(NoInvoiceYet, 50m)],
        Diminutions = [new Diminution { CodeFacture = NoInvoiceYet, Total = new Montant(10m, 2m, 12m), NbUbe = nbUbe }]
    };

    /// <summary>
    /// Nothing here checks that the price exists, so tests can store a line on an unseeded price.
    /// ArticleRepositoryTests reads the Observations text back word for word.
    /// </summary>
    public static Article NewArticle(FactureId facture, int price)
        => new() { CodeFacture = facture, CdTarifArticle = new TarifArticleId(price), NbElements = 2m, Observations = $"on price {price}" };

    /// <summary>
    /// The time of 14:30 lets the invoice tests see that a full date and time survives the round
    /// trip, unlike the calendar dates.
    /// </summary>
    public static Paiement NewPaiement(FactureId facture, decimal montant)
        => new() { CodeFacture = facture, MontantPaye = montant, CdTypePaiement = "CB", DtPaiement = new DateTime(2024, 4, 2, 14, 30, 0) };

    public void Dispose()
    {
        // The scope goes first, which disposes the scoped workers, then the provider; only then is
        // the folder deleted.
        _scope.Dispose();
        _services.Dispose();
        // The delete is recursive, so both database files go with the folder.
        Directory.Delete(_folder, true);
    }
}
