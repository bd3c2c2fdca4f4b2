/*
 * Binds the base database checker to the legacy INTER_SERVICES worker and to the InterServicesOld
 * database entry, and adds no behaviour of its own.
 */
using System;

using GallaTor.Data;

using Lordaren.Core.Data;


namespace Lordaren.LegacyV5.InterServices.Data;

[Obsolete("Cette classe interagit avec l'ancienne base INTER_SERVICES qui va être supprimée dans une prochaine version.")]
public class InterServicesOldDapperDataChecker : BaseDapperDBChecker<InterServicesOldDapperDataWorker>
{
    public InterServicesOldDapperDataChecker(IServiceProvider serviceProvider) : base(serviceProvider, LordarenDatabases.InterServicesOld)
    {
    }
}
