/*
 * Turns one result row into readable proofs by walking a TableRowDependencyIndex. Explain groups
 * the top-level derivations of the row by the query command their debug info points to. GetProof
 * and AddRows then recurse through each derivation's two source rows. Rows from supplemental
 * tables are expanded into their own derivations, while other rows become leaf entries in the
 * proofs. A set of rows on the current path, added before and removed after each expansion, stops
 * cycles.
 */
namespace Garratia.Rdf
{
    using Garratia.Sparql;
    using System;
    using System.Collections.Generic;

    public class SparqlResultExplainer
    {
        private TableRowDependencyIndex _trdi;

        public SparqlResultExplainer(TableRowDependencyIndex di)
        {
            this._trdi = di;
        }

        /// <summary>
        /// Derivations without SPARQL debug info are skipped. Proofs from derivations with the same
        /// command text are merged into one list.
        /// </summary>
        public Dictionary<string, List<SparqlResultProof>> Explain(TableRow row)
        {
            Dictionary<string, List<SparqlResultProof>> dictionary = new Dictionary<string, List<SparqlResultProof>>();
            foreach (TableRowDependencyIndex.Row row2 in this._trdi.GetDerivation(row))
            {
                string key = null;
                SparqlExpressionDebugInfo debugInfo;
                if ((debugInfo = this.GetDebugInfo(row2)) != null)
                {
                    key = debugInfo.CurrentCommand.ToString();
                    List<SparqlResultProof> proof = this.GetProof(row2, new HashSet<TableRow>());
                    if (!dictionary.ContainsKey(key))
                    {
                        dictionary[key] = proof;
                    }
                    else
                    {
                        dictionary[key].AddRange(proof);
                    }
                }
            }
            return dictionary;
        }

        private SparqlExpressionDebugInfo GetDebugInfo(TableRowDependencyIndex.Row dr)
        {
            if ((dr.Metadata != null) && (((FunctorMetadata) dr.Metadata).DebugInfo is SparqlExpressionDebugInfo))
            {
                return (((FunctorMetadata) dr.Metadata).DebugInfo as SparqlExpressionDebugInfo);
            }
            return null;
        }

        /// <summary>
        /// dr[1] and dr[2] are the derivation's two source rows. Processing dr[2] extends the
        /// proofs already built from dr[1], so each proof combines both sides.
        /// </summary>
        private List<SparqlResultProof> GetProof(TableRowDependencyIndex.Row dr, HashSet<TableRow> sofar)
        {
            List<SparqlResultProof> proofs = new List<SparqlResultProof>();
            // Stops if a source row is already being expanded higher on the path; the empty result
            // removes that branch.
            if (sofar.Contains(dr[1]) || sofar.Contains(dr[2]))
            {
                return proofs;
            }
            if (dr[1] != null)
            {
                this.AddRows(dr[1], proofs, this.GetDebugInfo(dr), sofar);
            }
            if (dr[2] != null)
            {
                this.AddRows(dr[2], proofs, this.GetDebugInfo(dr), sofar);
            }
            return proofs;
        }

        /// <summary>
        /// Supplemental tables are intermediate tables whose functor name starts with an
        /// underscore.
        /// </summary>
        private bool IsSupplementalTable(TableRow row)
        {
            return (((row.Table is IntermediateTable) && ((IntermediateTable) row.Table).Functor.Name.StartsWith("_")) || false);
        }

        private void AddRows(TableRow row, List<SparqlResultProof> proofs, SparqlExpressionDebugInfo debugInfo, HashSet<TableRow> sofar)
        {
            if (this.IsSupplementalTable(row))
            {
                if (proofs.Count == 0)
                {
                    proofs.Add(new SparqlResultProof { DebugInfo = debugInfo });
                }
                // Takes a snapshot of the partial proofs so far, then cross-multiplies it with
                // every proof from every derivation of the row. For example, 2 partial proofs and
                // derivations yielding 1 and 3 proofs give 2 × (1 + 3) = 8. If no derivation
                // yields a proof, the list ends up empty.
                List<SparqlResultProof> list = new List<SparqlResultProof>(proofs);
                List<List<SparqlResultProof>> list2 = new List<List<SparqlResultProof>>();
                // The row is marked only while its derivations are explored, so it can still
                // appear in sibling branches.
                sofar.Add(row);
                foreach (TableRowDependencyIndex.Row row2 in this._trdi.GetDerivation(row))
                {
                    list2.Add(this.GetProof(row2, sofar));
                }
                sofar.Remove(row);
                proofs.Clear();
                for (int i = 0; i < list.Count; i++)
                {
                    for (int j = 0; j < list2.Count; j++)
                    {
                        foreach (SparqlResultProof proof in list2[j])
                        {
                            SparqlResultProof item = new SparqlResultProof {
                                DebugInfo = debugInfo
                            };
                            item.Rows.AddRange(list[i].Rows);
                            item.Rows.AddRange(proof.Rows);
                            proofs.Add(item);
                        }
                    }
                }
            }
            else
            {
                // An ordinary row is appended as a leaf to every current proof, starting one if
                // none exists.
                if (proofs.Count == 0)
                {
                    proofs.Add(new SparqlResultProof { DebugInfo = debugInfo });
                }
                foreach (SparqlResultProof proof2 in proofs)
                {
                    proof2.Rows.Add(new SparqlResultProofRow { Row = row, DebugInfo = null });
                }
            }
        }
    }
}
