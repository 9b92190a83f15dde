/*
 * Models parsed SPARQL commands as mutable objects and renders them back to query text. Command
 * holds the parts every kind shares: default and named graphs, the target graph, the WHERE
 * condition, grouping, ordering, limit, offset and options. Each subclass writes its own leading
 * keyword and clause, then appends Command.ToString for the shared tail. Clone builds the subclass
 * instance and fills it through CopyTo, which deep-clones the expressions. Once a condition is
 * set, Simplify leaves it as an AND or UNION expression.
 */
using System;
using System.Collections.Generic;

using Garratia.Rdf;
using Garratia.Sparql;

namespace Garratia.Sparql
{
    // from 4.1.3 of SPARQL Query Spec and 2.3.2 of Protocol
    //
    // TargetGraph is just what it says -- applies to commands that update
    // DefaultGraphs and NamedGraphs are the full set
    //
    // DATASET = TargetGraph, DefaultGraphs, NamedGraphs

    public class Command
    {
        /// <summary>
        /// Expressions printed after SELECT or DESCRIBE; CopyTo clones each one.
        /// </summary>
        protected List<Expression> m_Vars = new List<Expression>();
        /// <summary>
        /// Graph written after DELETE FROM or INSERT INTO; null leaves that clause out.
        /// </summary>
        protected string m_Target = null;
        /// <summary>
        /// Template printed by DELETE, INSERT and CONSTRUCT, whose ToString methods read it
        /// directly, so it must be set before those commands are rendered.
        /// </summary>
        protected Expression m_OutputPattern = null;
        protected List<string> m_NamedGraphs = new List<string>();
        protected List<string> m_DefaultGraphs = new List<string>();
        protected Expression m_Condition = null;
        protected bool m_Distinct = false;
        protected List<OrderExpression> m_OrderExpressions = new List<OrderExpression>();
        protected List<Expression> m_GroupBy = new List<Expression>();
        /// <summary>
        /// -1 means no limit. Any other value is printed, so 0 still yields "LIMIT 0".
        /// </summary>
        protected int m_nLimit = -1;
        /// <summary>
        /// 0 means no offset and prints nothing.
        /// </summary>
        protected int m_nOffset = 0;
        /// <summary>
        /// Options keyed by expression, printed as key=value pairs inside OPTION(...).
        /// </summary>
        protected Dictionary<Expression, Expression> m_options = new Dictionary<Expression, Expression>();

        /// <summary>
        /// Subclasses override this to construct their own type, so a clone keeps the command kind;
        /// this version only yields a plain Command.
        /// </summary>
        public virtual Command Clone()
        {
            Command retval = new Command();
            CopyTo(retval);
            return retval;
        }

        /// <summary>
        /// Appends to the target's lists rather than replacing them, so it expects a fresh target
        /// such as the one Clone creates. A null output pattern or condition leaves the target's
        /// own value unchanged.
        /// </summary>
        public void CopyTo(Command cmd)
        {
            foreach (Expression e in m_Vars) { cmd.m_Vars.Add((Expression)e.Clone()); }
            foreach (string s in m_NamedGraphs) { cmd.m_NamedGraphs.Add(s); }
            foreach (string s in m_DefaultGraphs) { cmd.m_DefaultGraphs.Add(s); }
            foreach (OrderExpression o in m_OrderExpressions) { cmd.m_OrderExpressions.Add(o.Clone()); }
            foreach (Expression e in m_GroupBy) { cmd.m_GroupBy.Add((Expression)e.Clone()); }
            cmd.m_Target = m_Target;
            cmd.m_Distinct = m_Distinct;
            if (m_OutputPattern != null) cmd.m_OutputPattern = (Expression)m_OutputPattern.Clone();
            if (m_Condition != null) cmd.m_Condition = (Expression)m_Condition.Clone();
            cmd.m_nLimit = m_nLimit;
            cmd.m_nOffset = m_nOffset;
            // Option keys and values are assigned, not cloned, so the copy shares them with this
            // command.
            foreach (Expression key in this.m_options.Keys)
            {
                cmd.m_options[key] = m_options[key];
            }
        }

        public Expression OutputPattern
        {
            get { return m_OutputPattern; }
            set { m_OutputPattern = value; }
        }

        public Expression Condition
        {
            get { return m_Condition; }
            set { m_Condition = value; }
        }

        public string TargetGraph
        {
            get { return m_Target; }
            set { m_Target = value; }
        }

        public bool Distinct
        {
            get { return m_Distinct; }
            set { m_Distinct = value; }
        }

        public int Limit
        {
            get { return m_nLimit; }
            set { m_nLimit = value; }
        }

        public int Offset
        {
            get { return m_nOffset; }
            set { m_nOffset = value; }
        }

        public List<Expression> Variables
        {
            get { return m_Vars; }
        }

        public Dictionary<Expression, Expression> Options
        {
            get { return m_options; }
        }

        public List<string> DefaultGraphs
        {
            get { return m_DefaultGraphs; }
        }

        public List<string> NamedGraphs
        {
            get { return m_NamedGraphs; }
        }

        public List<OrderExpression> OrderExpressions
        {
            get { return m_OrderExpressions; }
        }

        public List<Expression> GroupByExpressions
        {
            get { return m_GroupBy; }
        }

        /// <summary>
        /// Wraps any simplified result that is not already an AND or UNION in a new AndExpression.
        /// For example, a condition that reduces to one triple pattern becomes And(pattern).
        /// </summary>
        public void Simplify()
        {
            if (Condition != null)
            {
                Expression e = Condition.Simplify();
                if (!(e is AndExpression || e is UnionExpression))
                {
                    Condition = new AndExpression();
                    // If simplification yields null, the condition becomes an empty AndExpression
                    // rather than null.
                    if (e != null)
                        Condition.AddArg(e);
                }
                else
                {
                    Condition = e;
                }
            }
        }

        /// <summary>
        /// Emits clauses in a fixed order: FROM, FROM NAMED, WHERE, GROUP BY, ORDER BY, LIMIT,
        /// OFFSET, OPTION. Every clause except OPTION ends in CRLF. Empty lists and default limit
        /// or offset values are skipped.
        /// </summary>
        public override string ToString()
        {
            string retval = "";
            int i;
            for (i = 0; i < m_DefaultGraphs.Count; i++)
            {
                retval += String.Format("FROM <{0}>\r\n", m_DefaultGraphs[i]);
            }
            for (i = 0; i < m_NamedGraphs.Count; i++)
            {
                retval += String.Format("FROM NAMED <{0}>\r\n", m_NamedGraphs[i]);
            }
            if (m_Condition != null)
                retval = retval + "WHERE " + m_Condition.ToString() + "\r\n";
            if (m_GroupBy.Count > 0)
            {
                retval += "GROUP BY ";
                for (i = 0; i < m_GroupBy.Count; i++)
                {
                    retval = retval + (i > 0 ? " " : "") + m_GroupBy[i].ToString();
                }
                retval += "\r\n";
            }
            if (m_OrderExpressions.Count > 0)
            {
                retval += "ORDER BY ";
                for (i = 0; i < m_OrderExpressions.Count; i++)
                {
                    retval += (i > 0 ? " " : "");
                    // Plain terms and DESC entries print as they are, and every other entry is
                    // wrapped in parentheses. For example, ?x stays ?x, while an ascending ?a+?b
                    // becomes (?a+?b).
                    if (m_OrderExpressions[i].Expression is TermExpression || m_OrderExpressions[i].Type == OrderExpression.OrderType.DESC)
                    {
                        retval += m_OrderExpressions[i].ToString();
                    }
                    else
                    {
                        retval = retval + "(" + m_OrderExpressions[i].ToString() + ")";
                    }
                }
                retval += "\r\n";
            }
            if (m_nLimit != -1)
            {
                retval = retval + "LIMIT " + m_nLimit + "\r\n";
            }
            if (m_nOffset != 0)
            {
                retval = retval + "OFFSET " + m_nOffset + "\r\n";
            }
            if(this.Options.Count > 0)
            {
                // OPTION starts with a space and gets no trailing CRLF, so it stays on the last
                // line.
                retval += " OPTION(";
                List<string> lst = new List<string>();
                foreach(Expression e in this.Options.Keys)
                {
                    lst.Add(string.Format("{0}={1}", e.ToString(), this.Options[e].ToString()));
                }
                retval += string.Join(", ", lst.ToArray());
                retval += ")";
            }
            return retval;
        }

    }

    public class CommandSelect : Command
    {
        private Expression m_Name;

        public Expression Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        /// <summary>
        /// Adds a clone of Name, which CopyTo does not know about.
        /// </summary>
        public override Command Clone()
        {
            CommandSelect retval = new CommandSelect();
            CopyTo(retval);
            if (m_Name != null)
                retval.m_Name = (Expression)m_Name.Clone();
            return retval;
        }

        public override string ToString()
        {
            string retval = "SELECT ";
            if (m_Distinct)
                retval += "DISTINCT ";
            for (int i = 0; i < m_Vars.Count; i++)
            {
                retval = retval + (i > 0 ? " " : "") + m_Vars[i].ToString();
            }
            retval += "\r\n";
            retval += base.ToString();
            // Placed after everything the base wrote, including LIMIT, OFFSET and OPTION.
            if (m_Name != null)
                retval = retval + " AS " + m_Name.ToString();
            return retval;

        }
    }

    public class CommandDescribe : Command
    {
        public override string ToString()
        {
            string retval = "DESCRIBE ";
            for (int i = 0; i < m_Vars.Count; i++)
            {
                retval = retval + (i > 0 ? " " : "") + m_Vars[i].ToString();
            }
            retval += "\r\n";
            retval += base.ToString();
            return retval;
        }

        public override Command Clone()
        {
            CommandDescribe retval = new CommandDescribe();
            CopyTo(retval);
            return retval;
        }
    }

    public class CommandDelete : Command
    {
        public override Command Clone()
        {
            CommandDelete retval = new CommandDelete();
            CopyTo(retval);
            return retval;
        }

        public override string ToString()
        {
            string retval = "DELETE ";
            if (m_Target != null)
            {
                retval = retval + " FROM <" + m_Target + ">";
            }
            retval += "\r\n";
            retval += m_OutputPattern.ToString();
            retval += "\r\n";
            retval += base.ToString();
            return retval;
        }
    }

    public class CommandInsert : Command
    {
        public override Command Clone()
        {
            CommandInsert retval = new CommandInsert();
            CopyTo(retval);
            return retval;
        }

        public override string ToString()
        {
            string retval = "INSERT ";
            if (m_Target != null)
            {
                retval = retval + " INTO <" + m_Target + ">";
            }
            retval += "\r\n";
            retval += m_OutputPattern.ToString();
            retval += "\r\n";
            retval += base.ToString();
            return retval;
        }
    }

    public class CommandAsk : Command
    {
        public override Command Clone()
        {
            CommandAsk retval = new CommandAsk();
            CopyTo(retval);
            return retval;
        }

        public override string ToString()
        {
            // ASK has no variables or template, so only the shared clauses follow.
            string retval = "ASK \r\n";
            retval += base.ToString();
            return retval;
        }
    }

    public class CommandConstruct : Command
    {
        public override Command Clone()
        {
            CommandConstruct retval = new CommandConstruct();
            CopyTo(retval);
            return retval;
        }

        public override string ToString()
        {
            string retval = "CONSTRUCT ";
            // The template goes straight after the keyword, then the shared clauses.
            retval += m_OutputPattern.ToString();
            retval += "\r\n";
            retval += base.ToString();
            return retval;
        }
    }
}
