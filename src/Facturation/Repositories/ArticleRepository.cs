/*
 * Loads and writes invoice articles in the legacy invoicing database, building each article
 * together with its price entry, VAT sector, reference and category. Both reads send several
 * SELECT statements as one batch and hand the result grids to BuildArticles, which must read them
 * in the order they were written: VAT sectors, categories, references, tariffs, then articles.
 * BuildArticles links these sets through dictionaries, and the base class turns the returned
 * entities into data models. Insert, update and delete pass through to the base class, and the
 * variants that return a data model reload it with GetByIdAsync.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GallaTor.Data;
using GallaTor.Data.Repositories;
using GallaTor.Extensions;
using Lordaren.Core.Data;
using Lordaren.LegacyV5.InterServices.Facturation.DataModels;
using Lordaren.LegacyV5.InterServices.Facturation.Entities;
using Lordaren.LegacyV5.InterServices.Facturation.StrongIds;
using Dapper;


namespace Lordaren.LegacyV5.InterServices.Facturation.Repositories;


public class ArticleRepository : RootUpdatableRepository<Article, ArticleId, ArticleEntity, ArticleEntityKey>, IArticleRepository
{
    /// <summary>
    /// Tables of the related sets read alongside articles; each name goes through BuildDbObjectName
    /// before it is placed in SQL.
    /// </summary>
    private const string SECTEUR_TVA = "dbo.FAC_SECTEUR_TVA";
    private const string TARIF_ARTICLES = "dbo.FAC_TARIF_ARTICLE";
    private const string REFERENCE_ARTICLES = "dbo.FAC_REFERENCE_ARTICLE";
    private const string CATEGORIE_ARTICLES = "dbo.FAC_CATEGORIE_ARTICLE";
    private const string FACTURE = "dbo.FAC_FACTURE";


    public ArticleRepository(IRepositoryServicesAggregate services)
        : base(services, LordarenDatabases.InterServicesOld, "dbo.FAC_ARTICLE")
    {

    }

    /// <summary>
    /// Gives code in the same assembly the article table name set in the constructor.
    /// </summary>
    internal string ArticleTableName => this.SqlTableName;


    public override async Task<IReadOnlyCollection<Article>> GetAllAsync(CancellationToken cancellationToken = default)
    {
        // VAT sectors, categories, references and tariffs are read in full with no filter, so the
        // lookups in BuildArticles can resolve the links of any article.
        string sqlRequest = $"SELECT * FROM {this.BuildDbObjectName(SECTEUR_TVA)};";
        sqlRequest+= $"SELECT * FROM {this.BuildDbObjectName(CATEGORIE_ARTICLES)};";
        sqlRequest+= $"SELECT * FROM {this.BuildDbObjectName(REFERENCE_ARTICLES)};";
        sqlRequest+= $"SELECT * FROM {this.BuildDbObjectName(TARIF_ARTICLES)};";
        // The inner join keeps only articles whose CdFacture matches an invoice, and adds that
        // invoice's creation date and type under the Parent aliases.
        sqlRequest+= $@"SELECT ar.*, fa.DtCreation AS ParentDtCreation, fa.TypeFacture AS ParentTypePiece
                  FROM {this.BuildDbObjectName(this.SqlTableName)} ar
                  INNER JOIN {this.BuildDbObjectName(FACTURE)} fa ON fa.IdFacture=ar.CdFacture;";

        var reader = await this.DB.QueryMultipleAsync(
            this.BuildArticles,
            sql: sqlRequest.Flatten(),
            cancellationToken: cancellationToken);

        return this.BuildDataModels(reader).AsReadOnly();
    }
    
    public override async Task<Article?> GetByIdAsync(ArticleId id, CancellationToken cancellationToken = default)
    {
        // Each statement starts from the requested article and follows the same joins as the
        // tariff links, so only the rows that article points to come back. DISTINCT keeps each row
        // once, since BuildArticles keys these sets with ToDictionary, which throws on a repeated
        // key.
        string sqlRequest = $@"SELECT DISTINCT st.* 
                  FROM {this.BuildDbObjectName(this.SqlTableName)} art
                  INNER JOIN {this.BuildDbObjectName(TARIF_ARTICLES)} ta ON ta.IdTarifArticle=art.CdTarifArticle
                  INNER JOIN {this.BuildDbObjectName(SECTEUR_TVA)} st ON st.IdSecteurTVA=ta.CdSecteurTVA
                  WHERE art.IdArticle = @AId; ";
        
        // A category matches the tariff on both organisation code and category id, not on the id
        // alone.
        sqlRequest+= $@"SELECT DISTINCT ca.* 
                  FROM {this.BuildDbObjectName(this.SqlTableName)} art
                  INNER JOIN {this.BuildDbObjectName(TARIF_ARTICLES)} ta ON ta.IdTarifArticle=art.CdTarifArticle
                  INNER JOIN {this.BuildDbObjectName(CATEGORIE_ARTICLES)} ca ON (ca.CdOrganisme=ta.CdOrganisme AND ca.IdCategorie=ta.CdCategorie)
                  WHERE art.IdArticle = @AId; ";
        
        // A reference matches on organisation, category and reference id together, the same three
        // parts the tariff carries.
        sqlRequest+= $@"SELECT DISTINCT rfa.* 
                  FROM {this.BuildDbObjectName(this.SqlTableName)} art
                  INNER JOIN {this.BuildDbObjectName(TARIF_ARTICLES)} ta ON ta.IdTarifArticle=art.CdTarifArticle
                  INNER JOIN {this.BuildDbObjectName(REFERENCE_ARTICLES)} rfa ON (rfa.CdOrganisme=ta.CdOrganisme AND rfa.CdCategorie=ta.CdCategorie AND rfa.IdReference=ta.CdReference)
                  WHERE art.IdArticle = @AId; ";

        sqlRequest += $@"SELECT DISTINCT ta.* 
                  FROM {this.BuildDbObjectName(this.SqlTableName)} art
                  INNER JOIN {this.BuildDbObjectName(TARIF_ARTICLES)} ta ON ta.IdTarifArticle=art.CdTarifArticle
                  WHERE art.IdArticle=@AId;";

        // Same article row as in GetAllAsync, limited to @AId; an article with no matching invoice
        // gives no row, and so the result is built from an empty article grid.
        sqlRequest+= $@"SELECT ar.*, fa.DtCreation AS ParentDtCreation, fa.TypeFacture AS ParentTypePiece
                  FROM {this.BuildDbObjectName(this.SqlTableName)} ar
                  INNER JOIN {this.BuildDbObjectName(FACTURE)} fa ON fa.IdFacture=ar.CdFacture
                  WHERE IdArticle=@AId;";

        var reader = await this.DB.QueryMultipleAsync(
            this.BuildArticles,
            sql: sqlRequest.Flatten(),
            entity: new {AId=id.AId},
            cancellationToken: cancellationToken);

        return this.BuildDataModel(reader);
    }
    
    public async Task<bool> InsertAsync(Article dataModel, CancellationToken cancellationToken = default)
    {
        return await this.InternalInsertAsync(dataModel, cancellationToken);
    }

    public async Task<ArticleId?> InsertGetKeyAsync(Article dataModel, CancellationToken cancellationToken = default)
    {
        return await this.InternalInsertGetKeyAsync(dataModel, cancellationToken);
    }

    public async Task<Article?> InsertGetDataModelAsync(Article dataModel, CancellationToken cancellationToken = default)
    {
        var id = await this.InternalInsertGetKeyAsync(dataModel, cancellationToken);
        // A null key means nothing was inserted and null is returned; otherwise the article is
        // read back so the result carries its tariff links and invoice fields.
        return (id is null) ? null : await this.GetByIdAsync(id, cancellationToken);
    }

    public async Task<bool> InsertManyAsync(IEnumerable<Article> dataModels, CancellationToken cancellationToken = default)
    {
        return await this.InternalInsertManyAsync(dataModels, cancellationToken);
    }
    
    public async Task<bool> UpdateAsync(Article dataModel, CancellationToken cancellationToken = default)
    {
        return await this.InternalUpdateAsync(dataModel, cancellationToken);
    }

    public async Task<bool> UpdateManyAsync(IEnumerable<Article> dataModels, CancellationToken cancellationToken = default)
    {
        return await this.InternalUpdateManyAsync(dataModels, cancellationToken);
    }

    public async Task<Article?> UpdateGetDataModelAsync(Article dataModel, CancellationToken cancellationToken = default)
    {
        // The reload runs only when the update reports success; a false result returns null
        // without a second query.
        return (await this.InternalUpdateAsync(dataModel, cancellationToken)) ? await this.GetByIdAsync(dataModel.Id, cancellationToken) : null;
    }

    public async Task<bool> DeleteAsync(ArticleId id, CancellationToken cancellationToken = default)
    {
        return await this.InternalDeleteAsync(id, cancellationToken);
    }

    public async Task<bool> DeleteManyAsync(IEnumerable<ArticleId> ids, CancellationToken cancellationToken = default)
    {
        return await this.InternalDeleteManyAsync(ids, cancellationToken);
    }


    /// <summary>
    /// Reads the five grids in query order, so changing the SELECT order in either query would make
    /// the types read here mismatch the rows. A link is set only when its key is found, so an
    /// unmatched reference, tariff or article keeps its navigation property unset. For example, a
    /// tariff with CdSecteurTVA 3 gets the sector keyed 3 only if that sector was read.
    /// </summary>
    private object BuildArticles(SqlMapper.GridReader reader)
    {
        // Passing true loads each grid fully into memory before the next one is read.
        var secteurTvas = reader.Read<SecteurTvaEntity>(true).ToDictionary(c=>c.IdSecteurTVA);
        var categories = reader.Read<CategorieArticleEntity>(true).ToDictionary(c=>c.Uid);
        var références = reader.Read<ReferenceArticleEntity>(true).ToDictionary(r => r.Uid);

        foreach (var référence in références.Values)
        {
            // References get their category before tariffs are built, so a tariff later points at
            // a reference that already carries its category.
            if (categories.TryGetValue(référence.CategorieUid, out var categorie))
            {
                référence.CategorieArticle = categorie;
            }
        }

        // Tariffs are keyed by IdTarifArticle, the value articles hold in CdTarifArticle.
        var tarifArticles = reader.Read<TarifArticleEntity>(true).ToDictionary(x => x.IdTarifArticle);

        foreach (var tarifArticle in tarifArticles.Values)
        {
            if (secteurTvas.TryGetValue(tarifArticle.CdSecteurTVA, out var secteurTva))
            {
                tarifArticle.SecteurTva = secteurTva;
            }

            if (références.TryGetValue(tarifArticle.ReferenceUid, out var référence))
            {
                tarifArticle.ReferenceArticle = référence;
            }
        }

        // Articles stay in a list rather than a dictionary, so a repeated article row would be
        // kept twice instead of throwing.
        var articles = reader.Read<ArticleEntity>(true).ToList();

        foreach (var article in articles)
        {
            if (tarifArticles.TryGetValue(article.CdTarifArticle, out var tarifArticle))
            {
                article.TarifArticle = tarifArticle;
            }
        }

        return articles;
    }
}
