/*
 * Reads and writes price articles in dbo.FAC_TARIF_ARTICLE and attaches each one's VAT sector and
 * article reference. Both reads send one batch of three SELECTs, in the order VAT sectors,
 * references, price articles. Dapper's grid reader then goes to BuildTarifArticles, which reads
 * the grids in that same order and links the rows in memory before BuildDataModels or
 * BuildDataModel turns them into models. Writes delegate to the base class's Internal methods, and
 * UpdateGetDataModelAsync follows a successful update with a fresh read.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Dapper;
using GallaTor.Extensions;
using GallaTor.Data;
using GallaTor.Data.Repositories;
using GallaTor.Mapping;
using Lordaren.Core.Data;
using Lordaren.LegacyV5.InterServices.Facturation.DataModels;
using Lordaren.LegacyV5.InterServices.Facturation.Entities;
using Lordaren.LegacyV5.InterServices.Facturation.StrongIds;

namespace Lordaren.LegacyV5.InterServices.Facturation.Repositories;

public class TarifArticleRepository : RootUpdatableRepository<TarifArticle, TarifArticleId, TarifArticleEntity, TarifArticleEntityKey>,
    ITarifArticleRepository
{
    /// <summary>
    /// These are the lookup tables joined to price articles, and they pass through
    /// BuildDbObjectName like the main table.
    /// </summary>
    private const string SECTEUR_TVA = "dbo.FAC_SECTEUR_TVA";
    private const string REFERENCE_ARTICLES = "dbo.FAC_REFERENCE_ARTICLE";

    public TarifArticleRepository(IRepositoryServicesAggregate services) : base(services,
        LordarenDatabases.InterServicesOld, "dbo.FAC_TARIF_ARTICLE")
    {
    }

    /// <summary>
    /// Exposes the base class's table name to code in the same assembly.
    /// </summary>
    internal string TarifArticleTableName => SqlTableName;

    public override async Task<IReadOnlyCollection<TarifArticle>> GetAllAsync(CancellationToken cancellationToken = default)
    {
        // The statements must stay in this order because BuildTarifArticles reads the grids one
        // after another. Here every row of all three tables is loaded with no filter.
        var sql = $"SELECT * FROM {BuildDbObjectName(SECTEUR_TVA)};";
        sql += $"SELECT * FROM {BuildDbObjectName(REFERENCE_ARTICLES)};";
        sql += $"SELECT * FROM {BuildDbObjectName(SqlTableName)};";
        // Flatten is applied to the whole batch before it runs, and no parameters are passed.
        var results = await DB
            .QueryMultipleAsync(BuildTarifArticles, sql.Flatten(), null, null, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);

        return BuildDataModels(results).AsReadOnly();
    }

    public override async Task<TarifArticle?> GetByIdAsync(TarifArticleId id, CancellationToken cancellationToken = default)
    {
        // Each of the first two queries joins back to the single price article with the given id,
        // so only its own VAT sector and reference come back. DISTINCT keeps one row per sector or
        // reference.
        var sql = $@"SELECT DISTINCT st.* 
                  FROM {BuildDbObjectName(SqlTableName)} ta
                  INNER JOIN {BuildDbObjectName(SECTEUR_TVA)} st ON st.IdSecteurTVA=ta.CdSecteurTVA
                  WHERE ta.IdTarifArticle = @TaId; ";
        sql += $@"SELECT DISTINCT rfa.* 
                  FROM {BuildDbObjectName(SqlTableName)} ta
                  INNER JOIN {BuildDbObjectName(REFERENCE_ARTICLES)} rfa ON (rfa.CdOrganisme=ta.CdOrganisme AND rfa.CdCategorie=ta.CdCategorie AND rfa.IdReference=ta.CdReference)
                  WHERE ta.IdTarifArticle = @TaId; ";
        sql += $"SELECT * FROM {BuildDbObjectName(SqlTableName)} WHERE IdTarifArticle=@TaId;";
        // The one parameter object supplies @TaId to all three statements in the batch.
        var results = await DB
            .QueryMultipleAsync(BuildTarifArticles, sql.Flatten(), new { TaId = id.TaId }, null, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);

        return BuildDataModel(results);
    }

    public async Task<bool> InsertAsync(TarifArticle dataModel, CancellationToken cancellationToken = default)
        => await InternalInsertAsync(dataModel, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);

    public async Task<TarifArticleId> InsertGetKeyAsync(TarifArticle dataModel, CancellationToken cancellationToken = default)
        => await InternalInsertGetKeyAsync(dataModel, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);

    public async Task<TarifArticle?> InsertGetDataModelAsync(TarifArticle dataModel, CancellationToken cancellationToken = default)
        => await InternalInsertGetDataModelAsync(dataModel, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);

    public async Task<bool> UpdateAsync(TarifArticle dataModel, CancellationToken cancellationToken = default)
        => await InternalUpdateAsync(dataModel, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);

    public async Task<TarifArticle?> UpdateGetDataModelAsync(TarifArticle dataModel, CancellationToken cancellationToken = default)
    {
        // A failed update returns null without reading. Otherwise the row is re-read by
        // dataModel.Id, so the result holds the stored columns with the sector and reference
        // attached.
        if (!await InternalUpdateAsync(dataModel, cancellationToken).ConfigureAwait(continueOnCapturedContext: false))
            return null;
        return await GetByIdAsync(dataModel.Id, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
    }

    public async Task<bool> DeleteAsync(TarifArticleId id, CancellationToken cancellationToken = default)
        => await InternalDeleteAsync(id, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);

    private object BuildTarifArticles(SqlMapper.GridReader reader)
    {
        // ToDictionary throws on a duplicate key, so each IdSecteurTVA and each Uid must appear
        // once per grid. The DISTINCT in GetByIdAsync keeps that true for the joined rows.
        var secteurTvaLookup = reader.Read<SecteurTvaEntity>().ToDictionary(c => c.IdSecteurTVA);
        var refArticleLookup = reader.Read<ReferenceArticleEntity>().ToDictionary(r => r.Uid);
        // ToList materializes the rows, so the navigation properties set below stay on the same
        // objects that are returned.
        var tarifsArticle = reader.Read<TarifArticleEntity>().ToList();
        foreach (var ta in tarifsArticle)
        {
            // A price article whose sector or reference is missing from its lookup keeps that
            // navigation property unchanged instead of causing an error.
            if (secteurTvaLookup.TryGetValue(ta.CdSecteurTVA, out var steTva))
            {
                ta.SecteurTva = steTva;
            }
            if (refArticleLookup.TryGetValue(ta.ReferenceUid, out var refArticle))
            {
                ta.ReferenceArticle = refArticle;
            }
        }
        // The list is returned as object to fit the QueryMultipleAsync callback.
        return tarifsArticle;
    }
}
