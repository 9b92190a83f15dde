// Stands for SQL Server's ADO.NET provider (System.Data.SqlClient): the factory that DbProviderFactories hands out for
// the invariant name a config registers it under. Its connections take the T-SQL that LINQ to SQL and the setup tasks
// send and hand it on to PostgreSQL through Npgsql.
using System.Data.Common;
using Npgsql;

namespace SqlServer.StandIn
{
    public sealed class SqlServerStandInFactory : DbProviderFactory
    {
        /// <summary>
        /// The one factory; DbProviderFactories reads this field.
        /// </summary>
        public static readonly SqlServerStandInFactory Instance = new SqlServerStandInFactory();

        private SqlServerStandInFactory()
        {
        }

        public override DbConnection CreateConnection()
        {
            return new StandInConnection();
        }

        public override DbCommand CreateCommand()
        {
            return new StandInCommand();
        }

        public override DbParameter CreateParameter()
        {
            return new NpgsqlParameter();
        }
    }
}
