/*
 * Loads and saves invoices (Facture) together with their article lines, payments and reductions,
 * and writes each kind of child through its own repository. Reads send one batch of SELECT
 * statements, and BuildFactures reads the result sets in that same order. It links the lookup
 * entities (VAT sector, category, reference, tariff) onto the articles and attaches each child to
 * its invoice by CdFacture. Writes open a transaction and handle the invoice and its children in a
 * fixed order; on the first false result or exception they roll back and return null or false. The
 * batch methods open their own transaction and then call the single-item methods, which call
 * BeginTransaction again.
 */
using GallaTor.Data;
using GallaTor.Extensions;
using Lordaren.LegacyV5.InterServices.Facturation.DataModels;
using Lordaren.LegacyV5.InterServices.Facturation.Entities;
using Lordaren.LegacyV5.InterServices.Facturation.StrongIds;
using Dapper;
using System.Linq;
using GallaTor.Data.Repositories;
using Lordaren.Core.Data;

namespace Lordaren.LegacyV5.InterServices.Facturation.Repositories;

public class FactureRepository : RootUpdatableRepository<Facture, FactureId, FactureEntity, FactureEntityKey>, IFactureRepository
{
	/// <summary>
	/// These names go through BuildDbObjectName before they are put into SQL. The invoice table
	/// itself is handed to the base constructor and read back here as SqlTableName.
	/// </summary>
	private const string SECTEUR_TVA = "dbo.FAC_SECTEUR_TVA";
	private const string TARIF_ARTICLES = "dbo.FAC_TARIF_ARTICLE";
	private const string PAIEMENTS = "dbo.FAC_PAIEMENT";
	private const string DIMINUTIONS = "dbo.FAC_DIMINUTION";
	private const string REFERENCE_ARTICLES = "dbo.FAC_REFERENCE_ARTICLE";
	private const string CATEGORIE_ARTICLES = "dbo.FAC_CATEGORIE_ARTICLE";

	private readonly IArticleRepository _articleRepository;
	private readonly IPaiementRepository _paiementRepository;
	private readonly IDiminutionRepository _diminutionRepository;
	/// <summary>
	/// Copied from the concrete ArticleRepository, so the joins here use the same article table
	/// that the repository writes to.
	/// </summary>
	private readonly string _articleTableName;

	/// <summary>
	/// The article repository is taken as the concrete type only so its ArticleTableName can be
	/// read; it is then stored and used through IArticleRepository.
	/// </summary>
	public FactureRepository(IRepositoryServicesAggregate services, ArticleRepository articleRepository, IPaiementRepository paiementRepository, IDiminutionRepository diminutionRepository)
		: base(services, LordarenDatabases.InterServicesOld, "dbo.FAC_FACTURE")
	{
		_articleRepository = articleRepository;
		_paiementRepository = paiementRepository;
		_diminutionRepository = diminutionRepository;
		_articleTableName = articleRepository.ArticleTableName;
	}

	public override async Task<IReadOnlyCollection<Facture>> GetAllAsync(CancellationToken cancellationToken = default)
	{
		// The order of these statements must match the order of the reads in BuildFactures:
		// sectors, categories, references, tariffs, invoices, articles, payments, reductions.
		// Moving one statement shifts every later grid read onto the wrong entity type.
		var sql = $"SELECT * FROM {BuildDbObjectName(SECTEUR_TVA)};";
		sql += $"SELECT * FROM {BuildDbObjectName(CATEGORIE_ARTICLES)};";
		sql += $"SELECT * FROM {BuildDbObjectName(REFERENCE_ARTICLES)};";
		sql += $"SELECT * FROM {BuildDbObjectName(TARIF_ARTICLES)};";
		sql += $"SELECT * FROM {BuildDbObjectName(SqlTableName)};";
		sql += $"SELECT * FROM {BuildDbObjectName(_articleTableName)};";
		sql += $"SELECT * FROM {BuildDbObjectName(PAIEMENTS)};";
		sql += $"SELECT * FROM {BuildDbObjectName(DIMINUTIONS)};";
		var entities = await DB.QueryMultipleAsync(BuildFactures, sql.Flatten(), cancellationToken: cancellationToken);
		// Every table is read in full, so an invoice with no articles still comes back, with empty
		// child collections.
		return BuildDataModels(entities).AsReadOnly();
	}

	public override async Task<Facture?> GetByIdAsync(FactureId id, CancellationToken cancellationToken = default)
	{
		// The lookup rows are limited to those reached from this invoice's articles through their
		// tariff. DISTINCT matters because, for example, two articles sharing tariff 7 would
		// otherwise return sector and tariff rows twice, and ToDictionary in BuildFactures throws
		// on a duplicate key.
		var sql = $@"SELECT DISTINCT st.* 
                  FROM {BuildDbObjectName(_articleTableName)} art
                  INNER JOIN {BuildDbObjectName(TARIF_ARTICLES)} ta ON ta.IdTarifArticle=art.CdTarifArticle
                  INNER JOIN {BuildDbObjectName(SECTEUR_TVA)} st ON st.IdSecteurTVA=ta.CdSecteurTVA
                  WHERE art.CdFacture = @FId; ";
		// Categories are matched on the pair CdOrganisme and IdCategorie, and references below on
		// three columns, because the tariff holds composite foreign keys.
		sql += $@"SELECT DISTINCT ca.* 
                  FROM {BuildDbObjectName(_articleTableName)} art
                  INNER JOIN {BuildDbObjectName(TARIF_ARTICLES)} ta ON ta.IdTarifArticle=art.CdTarifArticle
                  INNER JOIN {BuildDbObjectName(CATEGORIE_ARTICLES)} ca ON (ca.CdOrganisme=ta.CdOrganisme AND ca.IdCategorie=ta.CdCategorie)
                  WHERE art.CdFacture = @FId; ";
		sql += $@"SELECT DISTINCT rfa.* 
                  FROM {BuildDbObjectName(_articleTableName)} art
                  INNER JOIN {BuildDbObjectName(TARIF_ARTICLES)} ta ON ta.IdTarifArticle=art.CdTarifArticle
                  INNER JOIN {BuildDbObjectName(REFERENCE_ARTICLES)} rfa ON (rfa.CdOrganisme=ta.CdOrganisme AND rfa.CdCategorie=ta.CdCategorie AND rfa.IdReference=ta.CdReference)
                  WHERE art.CdFacture = @FId; ";
		sql += $@"SELECT DISTINCT ta.* 
                  FROM {BuildDbObjectName(_articleTableName)} art
                  INNER JOIN {BuildDbObjectName(TARIF_ARTICLES)} ta ON ta.IdTarifArticle=art.CdTarifArticle
                  WHERE art.CdFacture=@FId;";
		sql += $"SELECT * FROM {BuildDbObjectName(SqlTableName)} WHERE IdFacture=@FId;";
		sql += $"SELECT * FROM {BuildDbObjectName(_articleTableName)} WHERE CdFacture=@FId;";
		sql += $"SELECT * FROM {BuildDbObjectName(PAIEMENTS)} WHERE CdFacture=@FId;";
		sql += $"SELECT * FROM {BuildDbObjectName(DIMINUTIONS)} WHERE CdFacture=@FId;";

		// The single FId parameter feeds every statement in the batch.
		var entity = await DB.QueryMultipleAsync(BuildFactures, sql.Flatten(), new { FId = id.FId }, cancellationToken: cancellationToken);
		return BuildDataModel(entity);
	}

	public async Task<FactureId?> InsertGetKeyAsync(Facture dataModel, CancellationToken cancellationToken = default)
	{
		// The entity is mapped once, and the child loops below work on the entity's collections
		// rather than on the incoming data model.
		var entity = Mapper.Map<FactureEntity>(dataModel);
		var trUid = BeginTransaction();
		try
		{
			// The invoice row is inserted first because every child needs the key generated here.
			var insertedFactureId = await InternalInsertGetKeyAsync(entity, cancellationToken);
			if (insertedFactureId == null)
			{
				RollbackTransaction(trUid);
				return null;
			}

			foreach (var article in entity.Articles)
			{
				// The foreign key is set on the entity before it is mapped back to a data model,
				// so the child repository receives the new invoice id. For example, if the invoice
				// is given FId 42, each article, payment and reduction is saved with CdFacture 42.
				article.CdFacture = insertedFactureId.FId;
				var articleModel = Mapper.Map<Article>(article);
				if (!await _articleRepository.InsertAsync(articleModel, cancellationToken))
				{
					RollbackTransaction(trUid);
					return null;
				}
			}

			foreach (var paiement in entity.Paiements)
			{
				paiement.CdFacture = insertedFactureId.FId;
				var paiementModel = Mapper.Map<Paiement>(paiement);
				if (!await _paiementRepository.InsertAsync(paiementModel, cancellationToken))
				{
					RollbackTransaction(trUid);
					return null;
				}
			}

			foreach (var diminution in entity.Diminutions)
			{
				diminution.CdFacture = insertedFactureId.FId;
				var diminutionModel = Mapper.Map<Diminution>(diminution);
				if (!await _diminutionRepository.InsertAsync(diminutionModel, cancellationToken))
				{
					RollbackTransaction(trUid);
					return null;
				}
			}

			// The commit is reached only after all three child loops have succeeded.
			CommitTransaction(trUid);

			return insertedFactureId;
		}
		catch (Exception ex)
		{
			// The exception is logged and not rethrown, so the caller sees null, exactly as for an
			// ordinary failed insert.
			LogError(ex);
			RollbackTransaction(trUid);
			return null;
		}
	}

	public async Task<Facture?> InsertGetDataModelAsync(Facture dataModel, CancellationToken cancellationToken = default)
	{
		var insertedFactureId = await InsertGetKeyAsync(dataModel, cancellationToken);
		// The inserted invoice is reread so the returned model shows the stored values; this costs
		// a second round-trip.
		return insertedFactureId == null ? null : await GetByIdAsync(insertedFactureId, cancellationToken);
	}

	public async Task<bool> InsertAsync(Facture dataModel, CancellationToken cancellationToken = default)
	{
		var insertedFactureId = await InsertGetKeyAsync(dataModel, cancellationToken);
		return insertedFactureId != null;
	}

	public async Task<bool> InsertManyAsync(IEnumerable<Facture> dataModels, CancellationToken cancellationToken = default)
	{
		// Each InsertGetKeyAsync call also begins and rolls back its own transaction, so a failure
		// triggers a rollback at both levels.
		var trUid = BeginTransaction();
		try
		{
			foreach (var dataModel in dataModels)
			{
				var insertedFactureId = await InsertGetKeyAsync(dataModel, cancellationToken);
				if (insertedFactureId == null)
				{
					RollbackTransaction(trUid);
					return false;
				}
			}

			CommitTransaction(trUid);

			return true;
		}
		catch (Exception ex)
		{
			LogError(ex);
			RollbackTransaction(trUid);
			return false;
		}
	}

	/// <summary>
	/// Writes the invoice row, then its lines, payments and reductions through their repositories;
	/// the first failure rolls back and returns false.
	/// </summary>
	public async Task<bool> UpdateAsync(Facture dataModel, CancellationToken cancellationToken = default)
	{
		var trUid = BeginTransaction();
		try
		{
			if (!await InternalUpdateAsync(dataModel, cancellationToken))
			{
				RollbackTransaction(trUid);
				return false;
			}

			// Only children present in the model are passed to update; nothing here removes stored
			// children that are missing from the model.
			foreach (var article in dataModel.Articles)
			{
				if (!await _articleRepository.UpdateAsync(article, cancellationToken))
				{
					RollbackTransaction(trUid);
					return false;
				}
			}

			foreach (var paiement in dataModel.Paiements)
			{
				if (!await _paiementRepository.UpdateAsync(paiement, cancellationToken))
				{
					RollbackTransaction(trUid);
					return false;
				}
			}

			foreach (var diminution in dataModel.Diminutions)
			{
				if (!await _diminutionRepository.UpdateAsync(diminution, cancellationToken))
				{
					RollbackTransaction(trUid);
					return false;
				}
			}

			CommitTransaction(trUid);

			return true;
		}
		catch (Exception ex)
		{
			LogError(ex);
			RollbackTransaction(trUid);
			return false;
		}
	}

	public async Task<Facture?> UpdateGetDataModelAsync(Facture dataModel, CancellationToken cancellationToken = default)
	{
		// Returns null when the update fails, else the stored state reread by Id.
		return (await UpdateAsync(dataModel, cancellationToken)) ? await GetByIdAsync(dataModel.Id, cancellationToken) : null;
	}

	public async Task<bool> UpdateManyAsync(IEnumerable<Facture> dataModels, CancellationToken cancellationToken = default)
	{
		var trUid = BeginTransaction();
		try
		{
			foreach (var dataModel in dataModels)
			{
				// UpdateAsync opens its own inner transaction for each invoice; a false result
				// from any invoice abandons the whole batch.
				if (!await UpdateAsync(dataModel, cancellationToken))
				{
					RollbackTransaction(trUid);
					return false;
				}
			}

			CommitTransaction(trUid);

			return true;
		}
		catch (Exception ex)
		{
			LogError(ex);
			RollbackTransaction(trUid);
			return false;
		}
	}

	public async Task<bool> DeleteAsync(FactureId id, CancellationToken cancellationToken = default)
	{
		// The invoice is loaded first to learn its child ids. If it does not exist, the method
		// returns false without opening a transaction.
		var dataModel = await GetByIdAsync(id, cancellationToken);

		if (dataModel is null)
		{
			return false;
		}

		var trUid = BeginTransaction();
		try
		{
			// Children are deleted before the invoice, so no remaining row still points at it
			// through CdFacture when its own row is removed.
			foreach (var article in dataModel.Articles)
			{
				if (!await _articleRepository.DeleteAsync(article.Id, cancellationToken))
				{
					RollbackTransaction(trUid);
					return false;
				}
			}

			foreach (var paiement in dataModel.Paiements)
			{
				if (!await _paiementRepository.DeleteAsync(paiement.Id, cancellationToken))
				{
					RollbackTransaction(trUid);
					return false;
				}
			}

			foreach (var diminution in dataModel.Diminutions)
			{
				if (!await _diminutionRepository.DeleteAsync(diminution.Id, cancellationToken))
				{
					RollbackTransaction(trUid);
					return false;
				}
			}

			// The invoice row is deleted last, and only after every child delete has succeeded.
			if (!await InternalDeleteAsync(dataModel.Id, cancellationToken))
			{
				RollbackTransaction(trUid);
				return false;
			}

			CommitTransaction(trUid);

			return true;
		}
		catch (Exception ex)
		{
			LogError(ex);
			RollbackTransaction(trUid);
			return false;
		}
	}

	public async Task<bool> DeleteManyAsync(IEnumerable<FactureId> ids, CancellationToken cancellationToken = default)
	{
		var trUid = BeginTransaction();
		try
		{
			foreach (var id in ids)
			{
				// A missing id makes DeleteAsync return false, which rolls back every delete
				// already made in this batch.
				if (!await DeleteAsync(id, cancellationToken))
				{
					RollbackTransaction(trUid);
					return false;
				}
			}

			CommitTransaction(trUid);

			return true;
		}
		catch (Exception ex)
		{
			LogError(ex);
			RollbackTransaction(trUid);
			return false;
		}
	}

	private object BuildFactures(SqlMapper.GridReader reader)
	{
		// Each dictionary needs unique keys within its result set; a repeated key makes
		// ToDictionary throw, and the calling method logs nothing here.
		var secteursTvas = reader.Read<SecteurTvaEntity>().ToDictionary(c => c.IdSecteurTVA);
		var categorieArticles = reader.Read<CategorieArticleEntity>().ToDictionary(c => c.Uid);
		var referenceArticles = reader.Read<ReferenceArticleEntity>().ToDictionary(r => r.Uid);
		foreach (var referenceArticle in referenceArticles.Values)
		{
			// A reference whose category is absent from the batch keeps CategorieArticle unset,
			// without an error.
			if (categorieArticles.TryGetValue(referenceArticle.CategorieUid, out var categorieArticle))
			{
				referenceArticle.CategorieArticle = categorieArticle;
			}
		}
		var tarifArticles = reader.Read<TarifArticleEntity>().ToDictionary(x => x.IdTarifArticle);
		foreach (var tarifArticle in tarifArticles.Values)
		{
			// Each tariff is linked to its VAT sector and its reference; a link is simply skipped
			// when no match is found.
			if (secteursTvas.TryGetValue(tarifArticle.CdSecteurTVA, out var secteurTva))
			{
				tarifArticle.SecteurTva = secteurTva;
			}
			if (referenceArticles.TryGetValue(tarifArticle.ReferenceUid, out var referenceArticle))
			{
				tarifArticle.ReferenceArticle = referenceArticle;
			}
		}
		var factures = reader.Read<FactureEntity>().ToDictionary(x => x.IdFacture);
		var articles = reader.Read<ArticleEntity>().ToList();
		foreach (var article in articles)
		{
			// An article whose CdFacture matches no invoice in the batch is still linked to its
			// tariff, but it is not attached to any invoice and so does not appear in the result.
			if (factures.TryGetValue(article.CdFacture, out var facture))
			{
				facture.Articles.Add(article);
			}
			if (tarifArticles.TryGetValue(article.CdTarifArticle, out var tarifArticle))
			{
				article.TarifArticle = tarifArticle;
			}
		}
		var paiements = reader.Read<PaiementEntity>().ToList();
		foreach (var paiement in paiements)
		{
			if (factures.TryGetValue(paiement.CdFacture, out var facture))
			{
				facture.Paiements.Add(paiement);
			}
		}
		var diminutions = reader.Read<DiminutionEntity>().ToList();
		foreach (var diminution in diminutions)
		{
			if (factures.TryGetValue(diminution.CdFacture, out var facture))
			{
				facture.Diminutions.Add(diminution);
			}
		}

		// Only invoices are returned; the lookup entities can be reached only through the articles
		// that refer to them.
		return factures.Values.ToList();
	}
}
