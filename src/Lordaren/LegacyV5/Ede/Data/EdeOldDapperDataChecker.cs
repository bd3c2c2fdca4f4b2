/*
 * Binds the base database checker to the legacy EDE worker and to the EdeOld database entry,
 * adding no behaviour of its own.
 */
using System;

using GallaTor.Data;

using Lordaren.Core.Data;


namespace Lordaren.LegacyV5.Ede.Data;

[Obsolete("Cette classe interagit avec l'ancienne base EDE qui va être supprimée dans une prochaine version.")]
public class EdeOldDapperDataChecker : BaseDapperDBChecker<EdeOldDapperDataWorker>
{
    public EdeOldDapperDataChecker(IServiceProvider serviceProvider) : base(serviceProvider, LordarenDatabases.EdeOld)
    {
    }
}
