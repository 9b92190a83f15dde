// Stands for SQL Server's connection (SqlConnection): a connection to PostgreSQL (Npgsql) that reports itself as a
// SQL Server 2008 so that LINQ to SQL speaks its 2008 dialect, which StandInCommand puts into PostgreSQL's.
using System.Data;
using System.Data.Common;
using Npgsql;

namespace SqlServer.StandIn
{
    public sealed class StandInConnection : DbConnection
    {
        internal readonly NpgsqlConnection Inner = new NpgsqlConnection();

        public override string ConnectionString
        {
            get { return Inner.ConnectionString; }
            set { Inner.ConnectionString = value; }
        }

        public override string Database
        {
            get { return Inner.Database; }
        }

        public override string DataSource
        {
            get { return Inner.DataSource; }
        }

        /// <summary>
        /// SQL Server 2008 R2's version: LINQ to SQL picks its dialect by this.
        /// </summary>
        public override string ServerVersion
        {
            get { return "10.50.1600"; }
        }

        public override ConnectionState State
        {
            get { return Inner.State; }
        }

        public override void ChangeDatabase(string databaseName)
        {
            Inner.ChangeDatabase(databaseName);
        }

        public override void Open()
        {
            Inner.Open();
        }

        public override void Close()
        {
            Inner.Close();
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            return new StandInTransaction(this, Inner.BeginTransaction(isolationLevel));
        }

        protected override DbCommand CreateDbCommand()
        {
            return new StandInCommand { Connection = this };
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Inner.Dispose();
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// Stands for SqlTransaction: PostgreSQL's transaction, reporting the stand-in connection as its own.
    /// </summary>
    public sealed class StandInTransaction : DbTransaction
    {
        private readonly StandInConnection m_connection;
        internal readonly NpgsqlTransaction Inner;

        internal StandInTransaction(StandInConnection connection, NpgsqlTransaction inner)
        {
            m_connection = connection;
            Inner = inner;
        }

        protected override DbConnection DbConnection
        {
            get { return m_connection; }
        }

        public override IsolationLevel IsolationLevel
        {
            get { return Inner.IsolationLevel; }
        }

        public override void Commit()
        {
            Inner.Commit();
        }

        public override void Rollback()
        {
            Inner.Rollback();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Inner.Dispose();
            base.Dispose(disposing);
        }
    }
}
