/*
 * Two plain property bags: one carries a base URI, parent subject and object, language and a list
 * of incomplete statements; each incomplete statement pairs a predicate with a direction.
 */
using System;
using System.Collections.Generic;

namespace Garratia.Rdf
{
    class EvaluationContext
    {
        public RdfUri Base { get; set; }
        public RdfUri ParentSubject { get; set; }
        public RdfUri ParentObject { get; set; }
        public List<IncompleteStatement> IncompleteTriples { get; set; }

        public string Language { get; set; }
    }

    class IncompleteStatement
    {
        public RdfUri Predicate { get; set; }
        public IncompleteStatementDirection Direction { get; set; }
    }
}
