/*
 * Maps article rows to the Article data model and back. Reading starts from BuildDataModel, wraps
 * the invoice and price codes in their id types, and converts the parent piece type with
 * TypePieceFacturationConverter. Writing copies the fields one by one, unwraps the ids, and runs
 * the converter the other way.
 */
using System;
using GallaTor.Mapping;
using Lordaren.Facturation.Converters;
using Lordaren.LegacyV5.InterServices.Facturation.DataModels;
using Lordaren.LegacyV5.InterServices.Facturation.Entities;
using Lordaren.LegacyV5.InterServices.Facturation.StrongIds;

namespace Lordaren.LegacyV5.InterServices.Facturation.Mappings;

public sealed class ArticleEntityProfile : MappingProfile<ArticleEntity, Article>
{
    public ArticleEntityProfile() : base(ProfileMode.AutoNotSymmetrical)
    {
    }

    /// <summary>
    /// The invoice and price codes and the parent piece type differ from their columns in type, so
    /// they are set here, the reverse of ProcessMapBack.
    /// </summary>
    protected override Article ProcessMap(IMapper mapper, ArticleEntity src)
    {
        var result = BuildDataModel<ArticleId, Article>(src);
        result.CodeFacture = new FactureId(src.CdFacture);
        result.CdTarifArticle = new TarifArticleId(src.CdTarifArticle);
        result.ParentTypePiece = TypePieceFacturationConverter.ToTypePiece(src.ParentTypePiece);
        return result;
    }

    protected override ArticleEntity ProcessMapBack(IMapper mapper, Article src)
    {
        // A null Id gives IdArticle 0 instead of failing.
        var idArticle = 0;
        if (src.Id is not null)
            idArticle = src.Id.AId;

        // CodeFacture is read with no null check, so the Article must carry an invoice id.
        var result = new ArticleEntity()
        {
            IdArticle = idArticle,
            CdFacture = src.CodeFacture.FId,
            NbElements = src.NbElements,
            Observations = src.Observations,
            TauxRemise = src.TauxRemise,
            OctagriCleRDO = src.OctagriCleRDO,
            ParentDtCreation = src.ParentDtCreation.ToDateTime(TimeOnly.MinValue),
            ParentTypePiece = TypePieceFacturationConverter.ToString(src.ParentTypePiece)
        };

        // With no price code, CdTarifArticle and TarifArticle keep their ArticleEntity defaults.
        // Otherwise the nested TarifArticle goes through the mapper, so it uses whatever profile
        // is registered for that type.
        if (src.CdTarifArticle is not null)
        {
            result.CdTarifArticle = src.CdTarifArticle.TaId;
            result.TarifArticle = mapper.Map<TarifArticleEntity>(src.TarifArticle);
        }

        return result;
    }
}
