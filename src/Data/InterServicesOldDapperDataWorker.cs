/*
 * Sets up the generic SQL Server Dapper worker for the legacy INTER_SERVICES database. It uses the
 * French_CI_AS collation, adds no commands after the database is created, and gives the property
 * names that hold the schema version and its update date.
 */
using System;
using System.Diagnostics;

using GallaTor.Data.SqlServer;


namespace Lordaren.LegacyV5.InterServices.Data;

[DebuggerStepThrough]
[Obsolete("Cette classe interagit avec l'ancienne base INTER_SERVICES qui va être supprimée dans une prochaine version.")]
public sealed class InterServicesOldDapperDataWorker : SqlServerDapperWorker
{
    [Obsolete("Cette classe interagit avec l'ancienne base INTER_SERVICES qui va être supprimée dans une prochaine version.")]
    public InterServicesOldDapperDataWorker(SqlServerConnectionString cnx, IServiceProvider serviceProvider) : base(cnx, serviceProvider, 30, string.Empty, "French_CI_AS")
    {
    }

    [Obsolete("Cette classe interagit avec l'ancienne base INTER_SERVICES qui va être supprimée dans une prochaine version.")]
    public InterServicesOldDapperDataWorker(SqlServerConnectionString cnx, IServiceProvider serviceProvider, int timeOut) : base(cnx, serviceProvider, timeOut, string.Empty, "French_CI_AS")
    {
    }

    protected override void FillCommandsAfterDbCreated()
    {
    }

    protected override string FindDatabaseVersionPropertyName()
    {
        // Spelled DB_VERSION here, while the EDE worker uses DB_Version.
        return "DB_VERSION";
    }

    protected override string FindDatabaseUpdateDatePropertyName()
    {
        return "DtMaj_Version";
    }
}
