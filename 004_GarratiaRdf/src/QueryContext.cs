/*
 * Bundles what one data-source lookup needs: value constraints, the compiled query, delayed
 * resolution, the required columns, a timeout and a constraint checker. Both parameterised
 * constructors set the query, constraints and delayed-resolution flag and start
 * SupportedConstraintCardinalityEstimate at Double.MaxValue; the shorter one asks for
 * ColumnSelector.CSPO columns. Timeout, MatchesConstraint and SupportedConstraints stay at their
 * defaults until set through the properties.
 */
using System;

namespace Garratia.Rdf
{
    // schema --
	// - valueconstraint   
	// - query
	// - offset 
	// - limit 
	// - column selection 
	// - delayedresolution
	// - timeout   
    public class QueryContext
    {
    	public ValueConstraints ValueConstraints { get; set; }
    	public CompiledClientQuery Query {get;set;}
    	public bool DelayedResolution {get;set;}
    	public ColumnSelector RequiredColumns {get;set;}
    	public TimeSpan Timeout {get;set;}
    	public ConstraintChecker MatchesConstraint {get;set;}

    	public double SupportedConstraintCardinalityEstimate {get;set;}
    	public ValueConstraintLists SupportedConstraints {get;set;}
        
        public QueryContext() { }
        public QueryContext(CompiledClientQuery ccq, ValueConstraints valueConstraints, int offset, int limit, bool delayedResolution)
        {
            Query = ccq;
            this.ValueConstraints = valueConstraints;
        	this.DelayedResolution = delayedResolution;
			this.RequiredColumns = ColumnSelector.CSPO;
			this.SupportedConstraintCardinalityEstimate = Double.MaxValue;
		}
        public QueryContext(CompiledClientQuery ccq, ValueConstraints valueConstraints, int offset, int limit, bool delayedResolution, ColumnSelector requiredColumns)
        {
            Query = ccq;
            this.ValueConstraints = valueConstraints;
            this.DelayedResolution = delayedResolution;
			this.RequiredColumns = requiredColumns;
			this.SupportedConstraintCardinalityEstimate = Double.MaxValue;
        }
    }
}
