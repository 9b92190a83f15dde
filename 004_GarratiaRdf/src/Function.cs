/*
 * Describes callable query functions and persists them through RdfSerializer as named attributes.
 * Function holds the planner-facing properties: aggregate flag, binding pattern, determinism, cost
 * factor, whether it generates values, and an optional cardinality delegate. ClientFunction adds
 * the ClientFunctionCall delegate that does the work. It saves that delegate either as a static
 * method reference or as an instance method on a serializable object, and rebinds it by reflection
 * when loading. FunctionCallParams is the bundle handed to that delegate, and GetArguments
 * projects a table row onto the function's argument slots.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Collections.Generic;
using Garratia.Sparql;

namespace Garratia.Rdf
{
	#region Function
	/// <summary>
	/// Every property except Name is read-only, so subclasses set these protected fields directly
	/// in their constructors.
	/// </summary>
	public class Function : IRdfSerializable
	{
		protected bool m_bAgg;
		protected string m_BindingPattern;
		protected bool m_IsDeterministic;
		protected string m_Name;
		protected double m_CostFactor;
        protected bool m_GeneratesValues;
        /// <summary>
        /// The cardinality delegate is not among the attributes read or written below, so a
        /// function loaded from a serializer has it null.
        /// </summary>
        protected GetFunctionCardinalityDelegate m_GetCardinalityDelegate;

		public Function()
		{
		}

		/// <summary>
		/// Reads the same six attribute names GetData writes, so a rename in one place must be made
		/// in the other.
		/// </summary>
		public Function(RdfSerializer serializer)
		{
			Name = serializer.GetAttribute<string>("name");
			m_BindingPattern = serializer.GetAttribute<string>("bindingPattern");
			m_IsDeterministic = serializer.GetAttribute<bool>("isDeterministic");
			m_bAgg = serializer.GetAttribute<bool>("isAggregate");
			m_CostFactor = serializer.GetAttribute<double>("costFactor");
            m_GeneratesValues = serializer.GetAttribute<bool>("generatesValues");
        }

		/// <summary>
		/// Virtual so subclasses can write their own attributes and then call this to add the
		/// shared ones.
		/// </summary>
		public virtual void GetData(RdfSerializer serializer)
		{
			serializer.AddAttribute("name", Name);
			serializer.AddAttribute("bindingPattern", BindingPattern);
			serializer.AddAttribute("isDeterministic", IsDeterministic);
			serializer.AddAttribute("isAggregate", IsAggregate);
			serializer.AddAttribute("costFactor", CostFactor);
            serializer.AddAttribute("generatesValues", GeneratesValues);
        }

		public bool IsAggregate
		{
			get
			{
				return m_bAgg;
			}
		}

		public bool IsDeterministic
		{
			get
			{
				return m_IsDeterministic;
			}
		}

		public string BindingPattern
		{
			get
			{
				return m_BindingPattern;
			}
		}

		public double CostFactor
		{
			get
			{
				return m_CostFactor;
			}
		}

		public string Name
		{
			get
			{
				return m_Name;
			}
			set
			{
				m_Name = value;
			}
		}

        public bool GeneratesValues
		{
			get
			{
                return m_GeneratesValues;
			}
		}

        public GetFunctionCardinalityDelegate GetFunctionCardinality
        {
            get
            {
                return m_GetCardinalityDelegate;
            }
        }
    }
	#endregion

	#region ClientFunction
	public class ClientFunction : Function
	{
		private ClientFunctionCall m_FunctionCall;

		/// <summary>
		/// This overload always marks the function as generating values and leaves the cardinality
		/// delegate null.
		/// </summary>
		public ClientFunction(ClientFunctionCall functionCall, bool isAggregate, bool isDeterministic, string bindingPattern, double costMultiplier)
		{
			m_FunctionCall = functionCall;
			m_bAgg = isAggregate;
			m_BindingPattern = bindingPattern;
			m_IsDeterministic = isDeterministic;
			m_CostFactor = costMultiplier;
			m_GeneratesValues = true;
            m_GetCardinalityDelegate = null;
        }

        /// <summary>
        /// Chains to the full constructor with no cardinality delegate.
        /// </summary>
        public ClientFunction(ClientFunctionCall functionCall, bool isAggregate, bool isDeterministic, string bindingPattern, double costMultiplier, bool generatesValues)
            : this(functionCall, isAggregate, isDeterministic, bindingPattern, costMultiplier, generatesValues, null)
        {
        }

        public ClientFunction(ClientFunctionCall functionCall, bool isAggregate, bool isDeterministic, string bindingPattern, double costMultiplier, bool generatesValues, GetFunctionCardinalityDelegate getCardinalityDelegate)
        {
            m_FunctionCall = functionCall;
            m_bAgg = isAggregate;
            m_BindingPattern = bindingPattern;
            m_IsDeterministic = isDeterministic;
            m_CostFactor = costMultiplier;
            m_GeneratesValues = generatesValues;
            m_GetCardinalityDelegate = getCardinalityDelegate;
        }

        /// <summary>
        /// Rebinds the delegate from what GetData wrote: a class name plus method name for static
        /// methods, or a related serialized object plus method name otherwise.
        /// </summary>
        public ClientFunction(RdfSerializer serializer) : base(serializer)
        {
            var functionName = serializer.GetAttribute<string>("functionName");
            if (serializer.GetAttribute<bool>("isStatic"))
            {
                var className = serializer.GetClassName(serializer.GetAttribute<string>("functionClass"));
                var type = serializer.LoadType(className);
                if (type != null)
                {
                    // The lookup requires a public method taking exactly one FunctionCallParams.
                    // Passing false makes CreateDelegate return null instead of throwing when
                    // binding fails.
                    var method = type.GetMethod(functionName, new Type[] { typeof(FunctionCallParams) });
                    if (method != null)
                    {
                        m_FunctionCall = (ClientFunctionCall)Delegate.CreateDelegate(typeof(ClientFunctionCall), method, false);
                    }
                }
            }
            else
            {
                // Instance case: the target object is restored through the serializer, and the
                // method is bound on it by exact-case name, again without throwing on failure.
                var obj = serializer.GetRelation<IRdfSerializable>("functionObject");
                if (obj != null)
                {
                    m_FunctionCall = (ClientFunctionCall)Delegate.CreateDelegate(typeof(ClientFunctionCall), obj, functionName, false, false);
                }
            }
            // Every failed step above leaves m_FunctionCall null, so a missing type, method or
            // target all end in this one warning.
            if (m_FunctionCall == null)
                throw new RdfSerializationWarning(string.Format("Sparql function implementation not found '{0}'.", functionName));
        }

        public override void GetData(RdfSerializer serializer)
        {
            // Inverse of the serializer constructor: writes isStatic and functionName, then either
            // the declaring class or the target object as a relation.
            if (m_FunctionCall.Method.IsStatic)
            {
                serializer.AddAttribute("isStatic", true);
                serializer.AddAttribute("functionName", m_FunctionCall.Method.Name);
                serializer.AddAttribute("functionClass", serializer.GetClassName(m_FunctionCall.Method.DeclaringType));
            }
            else
            {
                serializer.AddAttribute("isStatic", false);
                serializer.AddAttribute("functionName", m_FunctionCall.Method.Name);
                // The target is cast so it can be stored as a relation and later restored by
                // GetRelation in the constructor.
                serializer.AddRelation("functionObject", (IRdfSerializable)m_FunctionCall.Target);
            }
            base.GetData(serializer);
        }

        public ClientFunctionCall Call
		{
			get
			{
				return m_FunctionCall;
			}
		}
	}
	#endregion

    /// <summary>
    /// Carries the query context, the argument and result tables, input rows, trace, constraints
    /// and a per-operation state dictionary into a ClientFunctionCall.
    /// </summary>
    public class FunctionCallParams
    {
        public CompiledClientQuery CompiledQuery;
        public IntermediateTable Args;
        public IntermediateTable Results;
        public System.Collections.Generic.IEnumerable<TableRow> Rows;
        public TableRow ArgRow;
        public Trace Trace;
        /// <summary>
        /// Maps each argument slot to a column index in a table row; -1 marks a slot with no bound
        /// column.
        /// </summary>
        public int[] ArgPattern;
        public ValueConstraintLists Constraints;
        public Dictionary<string, object> OpState;

        /// <summary>
        /// For example, ArgPattern {2, -1, 0} applied to row [a, b, c] yields [c, null, a].
        /// </summary>
        public TableRow GetArguments(TableRow row)
        {
            var args = new TableRow(ArgPattern.Length);
            for (int i = 0; i < ArgPattern.Length; i++)
            {
                args[i] = ArgPattern[i] == -1 ? null : row[ArgPattern[i]];
            }
            return args;
        }
    }
}
