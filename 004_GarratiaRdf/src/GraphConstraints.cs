/*
 * Derives, normalizes, filters and serializes value constraints, which are an OR list of AND lists
 * of builtin functors over a statement pattern's variables. ValueConstraintHelper builds these
 * lists from a rule body by cross-multiplying builtin goals with the alternatives of matched pred
 * rules. It renames variables to positional c0, c1, … names and prunes functors whose inputs
 * cannot be bound. ValueConstraints pairs the lists with their constraint functor and optional
 * parameters, and ValueConstraintLists reads and writes them as nested List, Functor and Arg XML.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Text;
using System.IO;
using Wintellect.PowerCollections;

namespace Garratia.Rdf
{
    /// <summary>
    /// Static helpers, plus rule-walking methods that need the query to find matching rules and the
    /// compiler to recognise builtins.
    /// </summary>
    public class ValueConstraintHelper
    {
        AbstractQuery _query;
        AbstractQueryCompiler _compiler;

        public ValueConstraintHelper(AbstractQuery query, AbstractQueryCompiler compiler)
        {
            _query = query;
            _compiler = compiler;
        }

        /// <summary>
        /// Arity 3 gives statement(c0, c1, c2), the positional pattern that normalized names refer
        /// to.
        /// </summary>
        static public Functor GetDataSourceFunctor(int arity)
        {
            Functor f = new Functor("statement", arity);
            for (int i = 0; i < arity; i++)
                f[i] = new RdfVar(String.Format("c{0}", i));
            return f;
        }

        /// <summary>
        /// This is used when you are sure about the functor structure comming in.
        /// </summary>
        static public ValueConstraintLists GetNormalizedConstraintLists(ValueConstraintLists constraints, Functor f)
        {
            // Lists normalized against a functor of another arity are first shifted to c-names of
            // f's arity through the old data source functor, and only then renamed against f.
            if (constraints.Functor != null && constraints.Functor.Arity != f.Arity)
                constraints = GetNormalizedConstraintLists(constraints, GetDataSourceFunctor(constraints.Functor.Arity), f.Arity);

            return GetNormalizedConstraintLists(constraints, f, f.Arity);
        }

        /// <summary>
        /// A variable at position i of f becomes c{i} when arity equals f.Arity, c{i-1} when arity
        /// is smaller (position 0 is left out) and c{i+1} when arity is larger. For example,
        /// statement(c0,c1,c2,c3) with arity 3 maps c1→c0, c2→c1 and c3→c2. Other arguments are
        /// copied, and new lists and functors are built, so the input lists are left untouched.
        /// </summary>
        static public ValueConstraintLists GetNormalizedConstraintLists(ValueConstraintLists constraints, Functor f, int arity)
        {
            Dictionary<string, string> map = new Dictionary<string, string>();
            for (int i = 0; i < f.Arity; i++)
            {
                if (f[i] is RdfVar)
                {
                    if (arity == f.Arity)
                        map[f[i].Value] = String.Format("c{0}", i);
                    else if (arity < f.Arity && i > 0)
                        map[f[i].Value] = String.Format("c{0}", i - 1);
                    else if (arity > f.Arity)
                        map[f[i].Value] = String.Format("c{0}", i + 1);
                }
            }

            ValueConstraintLists set = new ValueConstraintLists();
            for (int i = 0; i < constraints.Count; i++)
            {
                set.Add(new List<Functor>());
                for (int j = 0; j < constraints[i].Count; j++)
                {
                    Functor of = constraints[i][j];
                    Functor newFunctor = new Functor(of.Name, of.Arity);
                    for(int k=0;k<newFunctor.Arity;k++)
                    {
                        if(of[k] is RdfVar && map.ContainsKey(of[k].Value))
                        {
                            newFunctor[k] = new RdfVar(map[of[k].Value]);
                        }
                        else
                        {
                            newFunctor[k] = of[k];
                        }
                    }
                    set[set.Count - 1].Add(newFunctor);
                }
            }

            // The two-argument overload compares this functor's arity to detect when a shift is
            // needed.
            set.Functor = f;

            return set;
        }

        /// <summary>
        /// This is used by the Apriori algorithm to get a table of constraints in the right form
        /// </summary>
        static public ValueConstraints GetDataSourceSupportedValueConstraints(string serializedValueConstraints, int arity, Set<string> supportedConstraints)
        {
            // Expects the lists-only XML of ValueConstraintLists.ToString. With statement(c0..) as
            // the constraint functor, only c-variables count as bound.
            ValueConstraintLists lit = ValueConstraintLists.FromString(serializedValueConstraints);
            ValueConstraints vc = new ValueConstraints(GetDataSourceFunctor(arity), lit, null, null);
            if (supportedConstraints == null)
                return vc;
            else
                return new ValueConstraints(vc.ConstraintFunctor, vc.GetSupportedConstraints(false, supportedConstraints), null, null);
        }

        /// <summary>
        /// Top-level use: goals that are neither builtins nor pred-named are skipped rather than
        /// making the result null.
        /// </summary>
        public ValueConstraintLists GetValueConstraints(Rule r)
        {
            return GetValueConstraints(r, false);
        }

        /// <summary>
        /// Builtin goals are appended to every AND list. A pred… goal becomes the union of the
        /// lists of all rules matching its signature, each read in FunctionsOnly mode, and that
        /// union is cross-multiplied with the lists so far. In FunctionsOnly mode any other goal,
        /// or a null from a matched rule, makes the result null.
        /// </summary>
        private ValueConstraintLists GetValueConstraints(Rule r, bool FunctionsOnly)
        {
            ValueConstraintLists vc = new ValueConstraintLists();
            for (int i = 0; i < r.Body.Count; i++)
            {
                if (_compiler.IsBuiltin(r.Body[i]))
                {
                    vc = Mul(vc, r.Body[i]);
                }
                else if (r.Body[i].Name.StartsWith("pred"))
                {
                    ValueConstraintLists vcs = new ValueConstraintLists();
                    foreach (int ruleIndex in _query.GetMatches(r.Body[i].Signature))
                    {
                        Rule rule = _query.GetRule(ruleIndex);
                        ValueConstraintLists vcs2 = GetValueConstraints(_query.GetRule(ruleIndex), true);
                        if (vcs2 == null)
                            return null;
                        if (vcs2.Count > 0)
                            vcs.AddRange(vcs2);
                    }
                    // For example, [[x]] times [[y],[z]] gives [[x,y],[x,z]]. With no matching
                    // rule, vcs is empty and so is the product.
                    vc = Mul(vc, vcs);
                }
                else if (FunctionsOnly)
                {
                    return null;
                }
            }
            // No lists, or more than 16 alternatives, is reported as null.
            if (vc.Count == 0 || vc.Count > 16)
                return null;
            return vc;
        }

        /// <summary>
        /// Changes the set in place. An empty set first gets one empty list, so the first builtin
        /// yields [[f]].
        /// </summary>
        private ValueConstraintLists Mul(ValueConstraintLists ValueConstraints, Functor f)
        {
            if (ValueConstraints.Count == 0)
            {
                ValueConstraints.Add(new List<Functor>());
            }
            for (int i = 0; i < ValueConstraints.Count; i++)
            {
                ValueConstraints[i].Add(f);
            }
            return ValueConstraints;
        }

        /// <summary>
        /// Returns a new set of a.Count × b.Count concatenated lists. An empty a first gets one
        /// empty list added to it.
        /// </summary>
        private ValueConstraintLists Mul(ValueConstraintLists a, ValueConstraintLists b)
        {
            ValueConstraintLists vc = new ValueConstraintLists();
            if (a.Count == 0)
            {
                a.Add(new List<Functor>());
            }
            for (int i = 0; i < a.Count; i++)
            {
                for (int j = 0; j < b.Count; j++)
                {
                    List<Functor> newList = new List<Functor>();
                    newList.AddRange(a[i]);
                    newList.AddRange(b[j]);
                    vc.Add(newList);
                }
            }
            return vc;
        }

        /// <summary>
        /// Bound variables are those of constraintFunctor, plus those of parameterFunctor when it
        /// and parameterTable are both given. Lists left empty are dropped, so the result may hold
        /// fewer lists than the input.
        /// </summary>
        public static ValueConstraintLists ReduceConstraints(ValueConstraintLists valueConstraints, Table parameterTable, Functor parameterFunctor, Functor constraintFunctor, Set<string> supportedConstraints)
        {
            Set<RdfValue> vars = new Set<RdfValue>();
            if (parameterFunctor != null && parameterTable != null)
            {
                for (int i = 0; i < parameterFunctor.Arity; i++)
                {
                    if (parameterFunctor[i] is RdfVar)
                    {
                        vars.Add(parameterFunctor[i]);
                    }
                }
            }
            for (int i = 0; i < constraintFunctor.Arity; i++)
            {
                if (constraintFunctor[i] is RdfVar)
                {
                    vars.Add(constraintFunctor[i]);
                }
            }
            ValueConstraintLists vc = new ValueConstraintLists();
            for (int i = 0; i < valueConstraints.Count; i++)
            {
                // Keys each functor by its first argument; a later functor with the same first
                // argument replaces an earlier one.
                Dictionary<RdfValue, Functor> map = new Dictionary<RdfValue, Functor>();
                for (int j = 0; j < valueConstraints[i].Count; j++)
                {
                    if (valueConstraints[i][j].Arity > 0 && valueConstraints[i][j][0] is RdfVar)
                    {
                        map[valueConstraints[i][j][0]] = valueConstraints[i][j];
                    }
                }
                List<Functor> paramList = new List<Functor>();
                for (int j = 0; j < valueConstraints[i].Count; j++)
                {
                    if (ShouldIncludeFunctor(valueConstraints[i][j], vars, map, supportedConstraints))
                    {
                        paramList.Add(valueConstraints[i][j]);
                    }
                }
                if (paramList.Count > 0)
                {
                    vc.Add(paramList);
                }
            }
            return vc;
        }

        /// <summary>
        /// A functor qualifies when its name is supported (any name, if the set is null) and each
        /// variable from its second argument on is either bound or the first argument of a
        /// qualifying functor in the same list. For example, with c0..c2 bound, gt(_t, _x, '5')
        /// qualifies through add(_x, c1, '1') but not without it.
        /// </summary>
        private static bool ShouldIncludeFunctor(Functor f, Set<RdfValue> vars, Dictionary<RdfValue, Functor> map, Set<string> supportedConstraints)
        {
            if (supportedConstraints != null && !supportedConstraints.Contains(f.Name))
                return false;
            for (int i = 1; i < f.Arity; i++)
            {
                if (f[i] is RdfVar && !vars.Contains(f[i]))
                {
                    if (!map.ContainsKey(f[i]) || !ShouldIncludeFunctor(map[f[i]], vars, map, supportedConstraints))
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Reads range limits on c2 for arity 3, else on c3. Only three-argument gt/gte/lt/lte
        /// functors count, with a literal third argument and a second argument equal (by ==) to
        /// that variable. For example, gte(_, c2, '5') and lt(_, c2, '9') give lower '5' inclusive
        /// and upper '9' exclusive, as bytes from RdfValue.ToBytes. Null means unbounded. A later
        /// match replaces the bytes, and gte/lte never reset a flag that gt/lt cleared.
        /// </summary>
        public static void GetBounds(List<Functor> functors, out byte[] lower, out bool lowerInclusive, out byte[] upper, out bool upperInclusive, int arity)
        {
            lower = null;
            upper = null;
            lowerInclusive = true;
            upperInclusive = true;
            RdfVar arg = (arity == 3) ? new RdfVar("c2") : new RdfVar("c3");
            for (int i = 0; i < functors.Count; i++)
            {
                Functor f = functors[i];
                if (f.Name == "gt" && f.Arity == 3 && f[2] is RdfLiteral && f[1] == arg)
                {
                    lower = RdfValue.ToBytes(f[2]);
                    lowerInclusive = false;
                }
                else if (f.Name == "gte" && f.Arity == 3 && f[2] is RdfLiteral && f[1] == arg)
                {
                    lower = RdfValue.ToBytes(f[2]);
                }
                else if (f.Name == "lt" && f.Arity == 3 && f[2] is RdfLiteral && f[1] == arg)
                {
                    upper = RdfValue.ToBytes(f[2]);
                    upperInclusive = false;
                }
                else if (f.Name == "lte" && f.Arity == 3 && f[2] is RdfLiteral && f[1] == arg)
                {
                    upper = RdfValue.ToBytes(f[2]);
                }
            }
        }
    }

    /// <summary>
    /// Besides ConstraintFunctor, the variables of ParameterFunctor can also count as bound.
    /// ToString caches the XML in m_text on its first call.
    /// </summary>
    public class ValueConstraints
    {
        string m_text;
        /// <summary>
        /// An "and" list of "or" lists of "and" lists of constraint predicates. Such as:
        /// [[_a than 'blah' and _a less than 'zing'] or [_b less than '15' and _b greater than '9'] ...]
        /// </summary>
        ValueConstraintLists _constraints;

        public Functor ConstraintFunctor { get; set; }
        public Functor ParameterFunctor { get; private set; }
        public Table Parameters { get; private set; }

        /// <summary>
        /// Parameters are used only when both Parameters and ParameterFunctor are set.
        /// </summary>
        public ValueConstraintLists GetConstraints(bool bUseParameters)
        {
            if (bUseParameters)
                return ValueConstraintHelper.ReduceConstraints(_constraints, Parameters, ParameterFunctor, ConstraintFunctor, null);
            else
                return ValueConstraintHelper.ReduceConstraints(_constraints, null, null, ConstraintFunctor, null);
        }

        /// <summary>
        /// Comparing list counts makes the result all-or-nothing per list. If any AND list loses
        /// all its functors, everything is cleared, while a list that loses only some still passes.
        /// </summary>
        public ValueConstraintLists GetSupportedConstraints(bool bUseParameters, Set<string> supportedConstraints)
        {
            ValueConstraintLists r;
            if (bUseParameters)
                r = ValueConstraintHelper.ReduceConstraints(_constraints, Parameters, ParameterFunctor, ConstraintFunctor, supportedConstraints);
            else
                r = ValueConstraintHelper.ReduceConstraints(_constraints, null, null, ConstraintFunctor, supportedConstraints);
            //clear any constraints that are not completely supported.
            if (r.Count != _constraints.Count)
                r.Clear();
            return r;
        }

        public ValueConstraints(string s)
        {
            Deserialize(s);
        }
        public ValueConstraints(Functor constraintFunctor, ValueConstraintLists constraints, Functor parameterFunctor, Table parameters)
        {
            _constraints = constraints;
            ConstraintFunctor = constraintFunctor;
            ParameterFunctor = parameterFunctor;
            Parameters = parameters;
        }

        static public ValueConstraints FromString(string serialized)
        {
            ValueConstraints vc = new ValueConstraints(serialized);
            return vc;
        }

        public override string ToString()
        {
            if (m_text == null)
                m_text = Serialize();
            return m_text;
        }

        private void Deserialize(string text)
        {
            // A null text leaves both the functor and the lists null.
            if (text == null)
                return;

            XmlReader reader = XmlReader.Create(new StringReader(text));
            Deserialize(reader);
        }

        /// <summary>
        /// Builds ConstraintFunctor from the first Functor element, then keeps reading the same
        /// stream for the lists that Serialize writes after it. Without a Functor element, the
        /// lists stay empty.
        /// </summary>
        internal void Deserialize(XmlReader reader)
        {
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element && reader.Name == "Functor")
                {
                    XmlReader functorReader = reader.ReadSubtree();
                    functorReader.Read();
                    string name = functorReader.GetAttribute("name");
                    var args = new List<RdfValue>();
                    while (functorReader.Read())
                    {
                        if (functorReader.NodeType == XmlNodeType.Element && functorReader.Name == "Arg")
                        {
                            functorReader.ReadStartElement();
                            // Arg text is turned back into a value with RdfValue.Parse; writing
                            // used ToString.
                            args.Add(RdfValue.Parse(functorReader.ReadContentAsString()));
                        }
                    }

                    Functor r = new Functor(name, args.Count);
                    for (int i = 0; i < args.Count; i++)
                        r[i] = args[i];
                    ConstraintFunctor = r;
                    break;
                }
            }
            _constraints = new ValueConstraintLists();
            _constraints.Deserialize(reader);
        }

        /// <summary>
        /// The root ValueConstraints element holds the Functor element followed by the outer List.
        /// </summary>
        private string Serialize()
        {
            StringBuilder sb = new StringBuilder();
            XmlWriter xw = XmlWriter.Create(sb);
            xw.WriteStartDocument();
            xw.WriteStartElement("ValueConstraints");
            Serialize(xw);
            _constraints.Serialize(xw);
            xw.WriteEndElement();
            xw.WriteEndDocument();
            xw.Flush();
            return sb.ToString();
        }

        internal void Serialize(XmlWriter xw)
        {
            xw.WriteStartElement("Functor");
            xw.WriteAttributeString("name", ConstraintFunctor.Name);
            for (int i = 0; i < ConstraintFunctor.Arity; i++)
            {
                xw.WriteElementString("Arg", ConstraintFunctor[i].ToString());
            }
            xw.WriteEndElement();
        }
    }

    /// <summary>
    /// Functor records the functor the names were normalized against. It is not written to XML, so
    /// deserialized lists have it null.
    /// </summary>
    public class ValueConstraintLists : List<List<Functor>>
    {
        string m_text;
        public Functor Functor;

        public override string ToString()
        {
            if (m_text == null)
            {
                m_text = Serialize();
            }
            return m_text;
        }
        public ValueConstraintLists()
        {
        }
        public ValueConstraintLists(string text)
        {
            Deserialize(text);
        }

        static public ValueConstraintLists FromString(string text)
        {
            return new ValueConstraintLists(text);
        }

        /// <summary>
        /// Writes one inner List per AND list, each with Functor elements carrying a name attribute
        /// and Arg children.
        /// </summary>
        internal void Serialize(XmlWriter xw)
        {
            xw.WriteStartElement("List");
            for(int i=0;i<this.Count;i++)
            {
                xw.WriteStartElement("List");
                for(int j=0;j<this[i].Count;j++)
                {
                    xw.WriteStartElement("Functor");
                    xw.WriteAttributeString("name", this[i][j].Name);
                    for (int k=0;k<this[i][j].Arity;k++)
                    {
                        xw.WriteElementString("Arg", this[i][j][k].ToString());
                    }
                    xw.WriteEndElement();
                }
                xw.WriteEndElement();
            }
            xw.WriteEndElement();
        }

        /// <summary>
        /// Finds the first List element and clears the lists. Each later List element starts a new
        /// AND list, and each Functor inside it is rebuilt and appended to that list.
        /// </summary>
        internal void Deserialize(XmlReader reader)
        {
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element && reader.Name == "List")
                {
                    this.Clear();
                    while (reader.Read())
                    {
                        if (reader.NodeType == XmlNodeType.Element && reader.Name == "List")
                        {
                            XmlReader subReader = reader.ReadSubtree();
                            Add(new List<Functor>());
                            while (subReader.Read())
                            {
                                if (subReader.NodeType == XmlNodeType.Element && subReader.Name == "Functor")
                                {
                                    XmlReader functorReader = subReader.ReadSubtree();
                                    functorReader.Read();
                                    string name = functorReader.GetAttribute("name");
                                    var args = new List<RdfValue>();
                                    while (functorReader.Read())
                                    {
                                        if (functorReader.NodeType == XmlNodeType.Element && functorReader.Name == "Arg")
                                        {
                                            functorReader.ReadStartElement();
                                            args.Add(RdfValue.Parse(functorReader.ReadContentAsString()));
                                        }
                                    }

                                    Functor r = new Functor(name, args.Count);
                                    for (int i = 0; i < args.Count; i++)
                                        r[i] = args[i];

                                    this[Count - 1].Add(r);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The root is the outer List, which is the form FromString reads.
        /// </summary>
        private string Serialize()
        {
            StringBuilder sb = new StringBuilder();
            XmlWriter xw = XmlWriter.Create(sb);
            xw.WriteStartDocument();
            Serialize(xw);
            xw.WriteEndDocument();
            xw.Flush();
            return sb.ToString();
        }

        private void Deserialize(string text)
        {
            if (text == null)
                return;

            XmlReader reader = XmlReader.Create(new StringReader(text));
            Deserialize(reader);
        }
    }
}
