/*
 * Holds a compiled query as a list of plan operations plus layers of integers, and lets a plan be
 * cloned and have its parameter values swapped out and back in. Unbind replaces any argument that
 * is the very object held under a parameter name with an RdfParameter placeholder; Bind later puts
 * a value back from a new parameter set, or a fresh variable when the name is absent. Each
 * operation subclass applies these helpers to its own functors and constraint lists, so a new kind
 * of operation needs its own Unbind, Bind and Clone overrides.
 */
using System;
using System.Collections.Generic;

namespace Garratia.Rdf
{
    public class CompiledClientQueryPlan
    {
        /// <summary>
        /// Plan steps; Clone copies each one through its own Clone override.
        /// </summary>
        public List<PlanOp>         Operations  = new List<PlanOp>();
        /// <summary>
        /// Clone copies each inner list element by element, so a cloned plan's layers can be edited
        /// without touching the source plan.
        /// </summary>
        public List<List<int>>      ExecutionLayers = new List<List<int>>();
        public bool                 RequiresDependencyIndex     = false;
        /// <summary>
        /// Starts true for a new plan; Clone carries over whatever the source holds.
        /// </summary>
        public bool                 HasCycles = true;

        /// <summary>
        /// Builds new operation objects and new layer lists, but the PlanOpCopy, PlanOpJoin and
        /// PlanOpFact clones point at the same Functor and constraint-list objects as the
        /// originals. Unbind and Bind on a clone assign new objects to its properties instead of
        /// writing into those shared ones.
        /// </summary>
        public CompiledClientQueryPlan Clone()
        {
            CompiledClientQueryPlan clone = new CompiledClientQueryPlan();

            for (int j = 0; j < this.Operations.Count; j++)
                clone.Operations.Add(this.Operations[j].Clone());

            clone.RequiresDependencyIndex = this.RequiresDependencyIndex;
            
            clone.HasCycles = this.HasCycles;

            for (int i = 0; i < this.ExecutionLayers.Count; i++)
            {
                List<int> layer = new List<int>();
                for (int j = 0; j < this.ExecutionLayers[i].Count; j++)
                    layer.Add(this.ExecutionLayers[i][j]);
                clone.ExecutionLayers.Add(layer);
            }
    
            return clone;
        }
        public class PlanOp 
        {
            //
            // bind, unbind a query plan so it can be stored in a cache
            //

            public virtual void Unbind(QueryParameters parameters) { }
            public virtual void Bind(QueryParameters parameters) { }

            /// <summary>
            /// An operation type without an override yields null here, and
            /// CompiledClientQueryPlan.Clone adds that null to the copied list.
            /// </summary>
            public virtual PlanOp Clone() {return null;}

            /// <summary>
            /// Matches by reference, not by value: an argument equal to a parameter's value but
            /// held in a different object stays as it is. When two keys hold the same object, the
            /// first key enumerated wins. Example: with parameters {"p" -&gt; obj} and v being obj
            /// itself, the result is RdfParameter("p").
            /// </summary>
            protected RdfValue Unbind(QueryParameters parameters, RdfValue v)
            {
                foreach (string p in parameters.Keys)
                    if (Object.ReferenceEquals(v, parameters[p]))
                        return new RdfParameter(p);
                return v;
            }
            /// <summary>
            /// An RdfParameter whose name is a key gets that key's value; an absent name becomes a
            /// variable named "___" plus the parameter name, so parameter "p" missing from the set
            /// turns into RdfVar("___p"). Any value that is not an RdfParameter passes through
            /// unchanged.
            /// </summary>
            protected RdfValue Bind(QueryParameters parameters, RdfValue v)
            {
                if (v is RdfParameter)
                    if (parameters.ContainsKey(((RdfParameter)v).Value))
                        return parameters[((RdfParameter)v).Value];
                    else
                        return new RdfVar("___" + v.Value);
                else
                    return v;
            }
            /// <summary>
            /// Writes each unbound argument into the Functor returned by f.Clone(), never into f
            /// directly; the Bind overload below does the same in the other direction.
            /// </summary>
            protected Functor Unbind(QueryParameters parameters, Functor f)
            {
                Functor clone = f.Clone();
                for (int j = 0; j < f.Arity; j++)
                    clone[j] = Unbind(parameters, clone[j]);
            	return clone;
            }
            protected Functor Bind(QueryParameters parameters, Functor f)
            {
                Functor clone = f.Clone();
                for (int j = 0; j < f.Arity; j++)
                    clone[j] = Bind(parameters, clone[j]);
                return clone;
            }
			/// <summary>
			/// Null stays null. Rebuilds the outer list and each inner disjunction list, unbinding
			/// every functor, so the result keeps the same shape as vcs.
			/// </summary>
			protected ValueConstraintLists Unbind(QueryParameters parameters, ValueConstraintLists vcs)
            {
                if (vcs == null)
                    return null;

                ValueConstraintLists clone = new ValueConstraintLists();

                for (int j = 0; j < vcs.Count; j++)
                {
                	List<Functor> disjunction = new List<Functor>();
                	for (int k = 0; k < vcs[j].Count; k++)
                		disjunction.Add(Unbind(parameters, vcs[j][k]));
                	clone.Add(disjunction);
                }
                return clone;
            }
            /// <summary>
            /// Mirror of the Unbind overload above: same shape out as in, and null gives null.
            /// </summary>
            protected ValueConstraintLists Bind(QueryParameters parameters, ValueConstraintLists vcs)
            {
                if (vcs == null)
                    return null;

                ValueConstraintLists clone = new ValueConstraintLists();

                for (int j = 0; j < vcs.Count; j++)
                {
                    List<Functor> disjunction = new List<Functor>();
                    for (int k = 0; k < vcs[j].Count; k++)
                        disjunction.Add(Bind(parameters, vcs[j][k]));
                    clone.Add(disjunction);
                }
                return clone;
            }
        }
        /// <summary>
        /// Operation with one source functor, one destination functor and optional constraint
        /// lists; all three are unbound and bound together.
        /// </summary>
        public class PlanOpCopy : PlanOp
        {
            public Functor                  Source { get; set; }
            public Functor                  Destination { get; set; }
            public ValueConstraintLists     ValueConstraints { get; set; }

            public override void Unbind(QueryParameters parameters)
            {
                Source      = Unbind(parameters, Source);
                Destination = Unbind(parameters, Destination);
                ValueConstraints  = this.Unbind(parameters, this.ValueConstraints);
            }
            public override void Bind(QueryParameters parameters)
            {
                Source      = Bind(parameters, Source);
                Destination = Bind(parameters, Destination);
                ValueConstraints  = this.Bind(parameters, this.ValueConstraints);
            }
            public override PlanOp Clone()
            {
                return new PlanOpCopy()
                {
                    Source  = this.Source
                    ,Destination  = this.Destination
                    ,ValueConstraints  = this.ValueConstraints
                };
            }
        }
        /// <summary>
        /// Same as PlanOpCopy but with two source functors, left and right, each unbound and bound
        /// with the destination and constraints.
        /// </summary>
        public class PlanOpJoin : PlanOp
        {
            public Functor                  SourceLeft { get; set; }
            public Functor                  SourceRight { get; set; }
            public Functor                  Destination { get; set; }
            public ValueConstraintLists     ValueConstraints { get; set; }

            public override void Unbind(QueryParameters parameters)
            {
                SourceLeft  = Unbind(parameters, SourceLeft);
                SourceRight = Unbind(parameters, SourceRight);
                Destination = Unbind(parameters, Destination);
                ValueConstraints  = this.Unbind(parameters, this.ValueConstraints);

            }
            public override void Bind(QueryParameters parameters)
            {
                SourceLeft  = Bind(parameters, SourceLeft);
                SourceRight = Bind(parameters, SourceRight);
                Destination = Bind(parameters, Destination);
                ValueConstraints  = this.Bind(parameters, this.ValueConstraints);
            }
            public override PlanOp Clone()
            {
                return new PlanOpJoin()
                    {
                        SourceLeft = this.SourceLeft
                        ,SourceRight = this.SourceRight
                        ,Destination = this.Destination
                        ,ValueConstraints = this.ValueConstraints
                    };
            }
        }
        /// <summary>
        /// Single-functor operation; only Fact takes part in binding.
        /// </summary>
        public class PlanOpFact : PlanOp
        {
            public Functor                  Fact { get; set; }

            public override void Unbind(QueryParameters parameters)
            {
                Fact = Unbind(parameters, Fact);
            }
            public override void Bind(QueryParameters parameters)
            {
                Fact = Bind(parameters, Fact);
            }
            public override PlanOp Clone()
            {
                return new PlanOpFact() 
                    {
                        Fact = this.Fact
                    };
            }
        }    
    }
}
