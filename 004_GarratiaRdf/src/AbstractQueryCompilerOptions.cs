/*
 * Holds the switches that steer query compilation, each given a default in the constructor, and
 * lets them be copied, set one at a time from RDF option URIs, or written out as a SPARQL OPTION
 * clause. SetOption and ToSparqlString both name an option by appending its property name to the
 * _ns prefix, so renaming a property without keeping that suffix stops incoming option URIs from
 * matching it.
 */
namespace Garratia.Rdf
{
    public class AbstractQueryCompilerOptions
    {
        /// <summary>
        /// Prefix for option URIs; SetOption matches on _ns plus the exact property name, and
        /// ToSparqlString builds its keys the same way.
        /// </summary>
        public string _ns = "http://www.garratia.com/resources/AbstractQueryCompilerOptions#";

        /// <summary>
        /// Subsumption, delayed handle resolution, entity clumping, inlining and query delegation
        /// start on; the other flags start off, and both numeric limits start at 0.
        /// </summary>
        public AbstractQueryCompilerOptions()
        {
            AllowPatternSubsumption             = true;
            RequiresDependencyGraph             = false;
            AllowDelayedHandleResolution        = true;
            AllowEntityClumping                 = true;
            AllowEntityClumpingWithFederation   = false;
            ReturnHandles                       = false;
            CanApplyUnsafeLimit                 = false;
            ReturnCompiledQuery                 = false;
            EnableInlining                      = true;
            AllowQueryDelegation                = true;
            InputCanBeOutput                    = false;
            MaxQueryComplexity                  = 0;
            QueryTimeOut                        = 0;
        }
        /// <summary>
        /// Copies all eleven flags and both numeric limits into a new instance, so later SetOption
        /// calls on the copy leave the source object unchanged.
        /// </summary>
        public AbstractQueryCompilerOptions Clone()
        {
            return new AbstractQueryCompilerOptions()
            {
                AllowDelayedHandleResolution        = this.AllowDelayedHandleResolution
                ,AllowEntityClumping                = this.AllowEntityClumping
                ,AllowEntityClumpingWithFederation  = this.AllowEntityClumpingWithFederation
                ,AllowPatternSubsumption            = this.AllowPatternSubsumption
                ,AllowQueryDelegation               = this.AllowQueryDelegation
                ,CanApplyUnsafeLimit                = this.CanApplyUnsafeLimit
                ,EnableInlining                     = this.EnableInlining
                ,InputCanBeOutput                   = this.InputCanBeOutput
                ,RequiresDependencyGraph            = this.RequiresDependencyGraph
                ,ReturnCompiledQuery                = this.ReturnCompiledQuery
                ,ReturnHandles                      = this.ReturnHandles
                ,MaxQueryComplexity                 = this.MaxQueryComplexity
                ,QueryTimeOut                       = this.QueryTimeOut
            };
        }

        public bool AllowPatternSubsumption { get; set; }
        public bool RequiresDependencyGraph { get; set; }
        public bool AllowDelayedHandleResolution { get; set; }
        public bool AllowEntityClumping { get; set; }
        public bool AllowEntityClumpingWithFederation { get; set; }
        public bool ReturnHandles { get; set; }
        public bool CanApplyUnsafeLimit { get; set; }
        public bool ReturnCompiledQuery { get; set; }
        public bool EnableInlining { get; set; }
        public bool AllowQueryDelegation { get; set; }
        public bool InputCanBeOutput { get; set; }
        public long MaxQueryComplexity { get; set; }
        public int QueryTimeOut { get; set; }

        /// <summary>
        /// Compares the option URI as a string against each known name in turn; a URI that matches
        /// none is ignored without error. A boolean option becomes true only when value equals the
        /// literal true, so any other value sets it false. The two numeric options go through
        /// explicit RdfLiteral conversions to long and int.
        /// </summary>
        public void SetOption(RdfUri option, RdfValue value)
        {
            if ((string)option == _ns + "AllowDelayedHandleResolution")
                AllowDelayedHandleResolution = value == (RdfLiteral)true;
            else if ((string)option == _ns + "AllowEntityClumping")
                AllowEntityClumping = value == (RdfLiteral)true;
            else if ((string)option == _ns + "AllowEntityClumpingWithFederation")
                AllowEntityClumpingWithFederation = value == (RdfLiteral)true;
            else if ((string)option == _ns + "AllowPatternSubsumption")
                AllowPatternSubsumption = value == (RdfLiteral)true;
            else if ((string)option == _ns + "AllowQueryDelegation")
                AllowQueryDelegation = value == (RdfLiteral)true;
            else if ((string)option == _ns + "CanApplyUnsafeLimit")
                CanApplyUnsafeLimit = value == (RdfLiteral)true;
            else if ((string)option == _ns + "EnableInlining")
                EnableInlining = value == (RdfLiteral)true;
            else if ((string)option == _ns + "InputCanBeOutput")
                InputCanBeOutput = value == (RdfLiteral)true;
            else if ((string)option == _ns + "RequiresDependencyGraph")
                RequiresDependencyGraph = value == (RdfLiteral)true;
            else if ((string)option == _ns + "ReturnCompiledQuery")
                ReturnCompiledQuery = value == (RdfLiteral)true;
            else if ((string)option == _ns + "ReturnHandles")
                ReturnHandles = value == (RdfLiteral)true;
            else if ((string)option == _ns + "MaxQueryComplexity")
                MaxQueryComplexity = (long)(RdfLiteral)value;
            else if ((string)option == _ns + "QueryTimeOut")
                QueryTimeOut = (int)(RdfLiteral)value;
        }
        /// <summary>
        /// Emits only AllowEntityClumping, CanApplyUnsafeLimit and MaxQueryComplexity, in that
        /// order, as key=value pairs joined by " ,". With defaults this gives OPTION(&lt;clumping
        /// uri&gt;=true ,&lt;limit uri&gt;=false ,&lt;complexity uri&gt;=0), with the exact text of
        /// each URI and literal coming from their ToString.
        /// </summary>
        public string ToSparqlString()
        {
            System.Text.StringBuilder options = new System.Text.StringBuilder();

            options.Append("OPTION(");

            options.Append(new RdfUri(_ns + "AllowEntityClumping").ToString());
            options.Append("=");
            // Booleans go through RdfLiteral so they print in the same literal form SetOption
            // compares against.
            options.Append((AllowEntityClumping ? (RdfLiteral)true : (RdfLiteral)false).ToString());
            options.Append(" ,");

            options.Append(new RdfUri(_ns + "CanApplyUnsafeLimit").ToString());
            options.Append("=");
            options.Append((CanApplyUnsafeLimit ? (RdfLiteral)true : (RdfLiteral)false).ToString());
            options.Append(" ,");

            options.Append(new RdfUri(_ns + "MaxQueryComplexity").ToString());
            options.Append("=");
            // No separator follows this last pair, so an option appended after it needs " ,"
            // written before it.
            options.Append(((RdfLiteral)MaxQueryComplexity).ToString());

            options.Append(")");

            return options.ToString();
        }
    }
}
