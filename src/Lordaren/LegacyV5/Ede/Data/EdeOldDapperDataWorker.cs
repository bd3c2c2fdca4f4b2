/*
 * Sets up the generic SQL Server Dapper worker for the legacy EDE database. It uses collation
 * French_CI_AS and a timeout of 30 unless one is passed, adds no commands after creation, and
 * names DB_Version and DtMaj_Version as the version and update-date properties.
 */
using System;
using System.Diagnostics;

using GallaTor.Data.SqlServer;


namespace Lordaren.LegacyV5.Ede.Data;

[DebuggerStepThrough]
[Obsolete("Cette classe interagit avec l'ancienne base EDE qui va être supprimée dans une prochaine version.")]
public sealed class EdeOldDapperDataWorker : SqlServerDapperWorker
{
    public EdeOldDapperDataWorker(SqlServerConnectionString cnx, IServiceProvider serviceProvider) : base(cnx, serviceProvider, 30, string.Empty, "French_CI_AS")
    {
    }

    public EdeOldDapperDataWorker(SqlServerConnectionString cnx, IServiceProvider serviceProvider, int timeOut) : base(cnx, serviceProvider, timeOut, string.Empty, "French_CI_AS")
    {
    }

    protected override void FillCommandsAfterDbCreated()
    {
    }

    protected override string FindDatabaseVersionPropertyName()
    {
        // The casing differs from DB_VERSION in the INTER_SERVICES worker.
        return "DB_Version";
    }

    protected override string FindDatabaseUpdateDatePropertyName()
    {
        return "DtMaj_Version";
    }
}
