// Stands for SQL Server's command (SqlCommand): runs a T-SQL batch statement by statement on PostgreSQL (Npgsql),
// each put into PostgreSQL's dialect by TSql; a procedure call becomes a call of the schema's function.
using System;
using System.Data;
using System.Data.Common;
using System.Collections.Generic;
using Npgsql;

namespace SqlServer.StandIn
{
    public sealed class StandInCommand : DbCommand
    {
        private readonly NpgsqlCommand m_inner = new NpgsqlCommand();
        private StandInConnection m_connection;
        private StandInTransaction m_transaction;

        public override string CommandText { get; set; }

        public override int CommandTimeout
        {
            get { return m_inner.CommandTimeout; }
            set { m_inner.CommandTimeout = value; }
        }

        public override CommandType CommandType { get; set; } = CommandType.Text;

        public override bool DesignTimeVisible { get; set; }

        public override UpdateRowSource UpdatedRowSource { get; set; }

        protected override DbConnection DbConnection
        {
            get { return m_connection; }
            set
            {
                m_connection = (StandInConnection)value;
                m_inner.Connection = m_connection == null ? null : m_connection.Inner;
            }
        }

        protected override DbParameterCollection DbParameterCollection
        {
            get { return m_inner.Parameters; }
        }

        protected override DbTransaction DbTransaction
        {
            get { return m_transaction; }
            set { m_transaction = (StandInTransaction)value; }
        }

        public override void Cancel()
        {
            m_inner.Cancel();
        }

        public override void Prepare()
        {
        }

        protected override DbParameter CreateDbParameter()
        {
            return new NpgsqlParameter();
        }

        public override int ExecuteNonQuery()
        {
            int rows;
            object last = Execute(command => command.ExecuteNonQuery(), call =>
            {
                SelectValue(call);
                return -1;
            }, out rows);
            int lastRows = last == null ? -1 : (int)last;
            return lastRows < 0 && rows == 0 ? -1 : rows + Math.Max(lastRows, 0);
        }

        public override object ExecuteScalar()
        {
            int rows;
            return Execute(command => command.ExecuteScalar(), SelectValue, out rows);
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            int rows;
            return (DbDataReader)Execute(command => command.ExecuteReader(behavior), call =>
            {
                m_inner.CommandText = "SELECT * FROM " + call.Sql;
                return WithoutReturnValue(call, () => m_inner.ExecuteReader(behavior));
            }, out rows);
        }

        /// <summary>
        /// Runs every statement of the batch but the last, counting the rows they touch (@@ROWCOUNT stands for the
        /// count of the statement before), and the last with the given run (a procedure call with runCall).
        /// </summary>
        private object Execute(Func<NpgsqlCommand, object> run, Func<PgStatement, object> runCall, out int rows)
        {
            m_inner.Transaction = m_transaction == null ? null : m_transaction.Inner;
            List<string> statements = TSql.SplitBatch(CommandText);
            int rowCount = 0;
            rows = 0;
            for (int i = 0; i < statements.Count; i++)
            {
                PgStatement statement = TSql.Translate(statements[i], rowCount);
                if (i == statements.Count - 1)
                {
                    if (statement.IsCall)
                        return runCall(statement);
                    m_inner.CommandText = statement.Sql;
                    return run(m_inner);
                }
                if (statement.IsCall)
                {
                    SelectValue(statement);
                    continue;
                }
                m_inner.CommandText = statement.Sql;
                rowCount = m_inner.ExecuteNonQuery();
                if (rowCount > 0)
                    rows += rowCount;
            }
            return null;
        }

        /// <summary>
        /// Calls the function that stands for the procedure and takes its value; a whole number is the procedure's
        /// return value.
        /// </summary>
        private object SelectValue(PgStatement call)
        {
            m_inner.CommandText = "SELECT " + call.Sql;
            object value = WithoutReturnValue(call, () => m_inner.ExecuteScalar());
            if (value is int && call.ReturnValueName != null)
                Parameters[call.ReturnValueName].Value = value;
            return value;
        }

        /// <summary>
        /// Runs a call with the return value's parameter taken out (Npgsql would fill it from the first row), then
        /// puts it back holding 0, a procedure's return value when it returns none.
        /// </summary>
        private T WithoutReturnValue<T>(PgStatement call, Func<T> run)
        {
            if (call.ReturnValueName == null || !Parameters.Contains(call.ReturnValueName))
            {
                call.ReturnValueName = null;
                return run();
            }
            DbParameter returnParameter = Parameters[call.ReturnValueName];
            int index = Parameters.IndexOf(returnParameter);
            Parameters.RemoveAt(index);
            try
            {
                return run();
            }
            finally
            {
                returnParameter.Value = 0;
                Parameters.Insert(index, returnParameter);
            }
        }
    }
}
