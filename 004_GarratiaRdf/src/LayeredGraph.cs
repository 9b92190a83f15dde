/*
 * Lays out a directed graph in layers: callers map arbitrary objects to nodes with GetNode,
 * connect them with AddArc, then call Order. Order first makes the graph acyclic by placing
 * sources first and sinks last, sorting the rest by out-minus-in degree, and reversing every arc
 * that points backwards in that sequence. It then numbers the nodes so each comes after its
 * predecessors, breaking ties by comparing predecessor numbers. Finally it fills layers from the
 * sinks upward, placing a node only above every node it points to. Node.Order and Node.Layer are
 * shared scratch state, with -1 meaning unset.
 */
using System;
using System.Collections.Generic;
using Wintellect.PowerCollections;

namespace Garratia.Rdf
{
    public class LayeredGraph
    {
        /// <summary>
        /// Keyed by the caller's object, so the same key always yields the same node; m_aryNodes
        /// holds the same nodes in a list whose order RemoveCycles rewrites.
        /// </summary>
        Dictionary<object, Node> m_mapNodes = new Dictionary<object, Node>();
        List<Node> m_aryNodes = new List<Node>();
        /// <summary>
        /// Every arc created through AddArc, reversed or not; HasCycles scans this list.
        /// </summary>
        List<Arc> m_aryArcs = new List<Arc>();

        public class Node
        {
            #region Private members
            private object m_Obj;

            private List<Arc> m_aryInArcs = new List<Arc>();
            private List<Arc> m_aryOutArcs = new List<Arc>();
            /// <summary>
            /// -1 means not yet numbered; RemoveCycles uses 1 and 3 as source and sink markers,
            /// then list positions, and resets to -1 before AssignLayers relies on that value.
            /// </summary>
            private int m_nOrder = -1;
            /// <summary>
            /// -1 until AssignLayers places the node; layer 0 receives the nodes with no out-arcs.
            /// </summary>
            private int m_nLayer = -1;
            #endregion

            #region Construction
            public Node(object obj)
            {
                m_Obj = obj;
            }
            #endregion

            #region Public property accessors
            public int Order
            {
                get
                {
                    return m_nOrder;
                }
                set
                {
                    m_nOrder = value;
                }
            }

            /// <summary>
            /// Out-arcs minus in-arcs, so it can be negative; e.g. 3 out and 1 in gives 2. Middle
            /// nodes and in-arc lists are sorted on it in descending order.
            /// </summary>
            public int Degree
            {
                get
                {
                    return m_aryOutArcs.Count - m_aryInArcs.Count;
                }
            }

            public object Obj
            {
                get
                {
                    return m_Obj;
                }
            }

            public int Layer
            {
                get
                {
                    return m_nLayer;
                }
                set
                {
                    m_nLayer = value;
                }
            }

            public List<Arc> InArcs
            {
                get
                {
                    return m_aryInArcs;
                }
            }

            public List<Arc> OutArcs
            {
                get
                {
                    return m_aryOutArcs;
                }
            }
            #endregion

            #region Public methods
            /// <summary>
            /// Is this node a sink (has no out-arcs)?
            /// </summary>
            /// <returns>true if this node is a sink</returns>
            public bool IsSink()
            {
                return (m_aryOutArcs.Count == 0);
            }

            /// <summary>
            /// Is this node a source (has no in-arcs)?
            /// </summary>
            /// <returns>true if this node is a source</returns>
            public bool IsSource()
            {
                return (m_aryInArcs.Count == 0);
            }
            #endregion

            #region Friend methods
            /// <summary>
            /// Check that all the in-arcs of this node have an ordering
            /// </summary>
            internal bool AllInArcsLabeled()
            {
                // Self-loops are skipped here and in the checks below, so a node's own arc never
                // holds it back.
                for (int n = 0; n < m_aryInArcs.Count; n++)
                    if ((m_aryInArcs[n].Source != this) && (m_aryInArcs[n].Source.Order == -1))
                        return false;
                return true;
            }

            /// <summary>
            /// Check if all the in-arcs of this node have the given ordering
            /// </summary>
            internal bool AllInArcsOrder(int nOrder)
            {
                for (int n = 0; n < m_aryInArcs.Count; n++)
                    if ((m_aryInArcs[n].Source != this) && (m_aryInArcs[n].Source.Order != nOrder))
                        return false;
                return true;
            }

            /// <summary>
            /// Check if all the out-arcs of this node have the given ordering
            /// </summary>
            internal bool AllOutArcsOrder(int nOrder)
            {
                for (int n = 0; n < m_aryOutArcs.Count; n++)
                    if ((m_aryOutArcs[n].Destination != this) && (m_aryOutArcs[n].Destination.Order != nOrder))
                        return false;
                return true;
            }

            /// <summary>
            /// Check if all the out-arcs of this node are already layered
            /// </summary>
            internal bool AllOutArcsLayered(int nLayer)
            {
                // A destination in the current layer or a later one also fails the check, so a
                // node never shares a layer with a node it points to.
                for (int n = 0; n < m_aryOutArcs.Count; n++)
                    if ((m_aryOutArcs[n].Destination != this) && ((m_aryOutArcs[n].Destination.Layer == -1) || (m_aryOutArcs[n].Destination.Layer >= nLayer)))
                        return false;
                return true;
            }

            /// <summary>
            /// Change the in-arc to an out-arc and vice versa
            /// </summary>
			/// <param name="arc"></param>
            public void ReverseArc(Arc arc)
            {
                // The in-list is searched first; the arc moves to the other list and the method
                // returns at the first match, so each call changes one entry.
                for (int n = 0; n < m_aryInArcs.Count; n++)
                    if (m_aryInArcs[n] == arc)
                    {
                        m_aryOutArcs.Add(m_aryInArcs[n]);
                        m_aryInArcs.Remove(m_aryInArcs[n]);
                        return;
                    }

                for (int n = 0; n < m_aryOutArcs.Count; n++)
                    if (m_aryOutArcs[n] == arc)
                    {
                        m_aryInArcs.Add(m_aryOutArcs[n]);
                        m_aryOutArcs.Remove(m_aryOutArcs[n]);
                        return;
                    }
            }

            /// <summary>
            /// Remove the out-arc
            /// </summary>
			/// <param name="arc"></param>
            public void RemoveOutArc(Arc arc)
            {
                m_aryOutArcs.Remove(arc);
            }

            /// <summary>
            /// Remove the in-arc
            /// </summary>
			/// <param name="arc"></param>
            public void RemoveInArc(Arc arc)
            {
                m_aryInArcs.Remove(arc);
            }
            #endregion
        }

        public class Arc
        {
            #region Private Members
            Node m_Src;
            Node m_Dst;
            bool m_bReversed;
            string _label;
            #endregion

            #region Construction
            public Arc(Node source, Node destination)
            {
                m_Src = source;
                m_Dst = destination;
                // Registration in both endpoint lists happens here, so an arc built directly
                // rather than through AddArc is absent from the graph's own arc list.
                m_Src.OutArcs.Add(this);
                m_Dst.InArcs.Add(this);
            }

            public Arc(string label, Node source, Node destination)
            {
                m_Src = source;
                m_Dst = destination;
                _label = label;
                m_Src.OutArcs.Add(this);
                m_Dst.InArcs.Add(this);
            }
            #endregion

            #region Public methods
            /// <summary>
            /// Reverse the arc and set the reverse flag
            /// </summary>
            public void Reverse()
            {
                // After the endpoint swap each endpoint moves the arc between its own lists: the
                // old source now holds it as an in-arc and the old destination as an out-arc,
                // matching the new Source and Destination.
                m_bReversed = true;
                Node t = m_Src;
                m_Src = m_Dst;
                m_Dst = t;
                m_Dst.ReverseArc(this);
                m_Src.ReverseArc(this);
            }
            #endregion

            #region Member property accessors
            public Node Source
            {
                get
                {
                    return m_Src;
                }
            }

            public string Label
            {
                get
                {
                    return _label;
                }
            }

            public Node Destination
            {
                get
                {
                    return m_Dst;
                }
            }

            public bool IsReversed
            {
                get
                {
                    return m_bReversed;
                }
                set
                {
                    m_bReversed = value;
                }
            }
            #endregion
        }

        /// <summary>
        /// Creates a node the first time an object is seen and returns the stored one afterwards.
        /// </summary>
        public Node GetNode(object obj)
        {
            if (!m_mapNodes.ContainsKey(obj))
            {
                Node v = new Node(obj);
                m_mapNodes[obj] = v;
                m_aryNodes.Add(v);
            }
            return m_mapNodes[obj];
        }

        public bool HasCycles()
        {
            foreach (Arc arc in m_aryArcs)
            {
                // Only arcs already reversed, by Order or through the IsReversed setter, and
                // self-loops are counted; a cycle through distinct nodes shows up here only after
                // Order has reversed one of its arcs.
                if (arc.IsReversed || (arc.Source == arc.Destination))
                    return true;
            }
            return false;
        }

        public Arc AddArc(Node source, Node destination)
        {
            Arc a = new Arc(source, destination);
            m_aryArcs.Add(a);
            return a;
        }

        public Arc AddArc(string label, Node source, Node destination)
        {
            Arc a = new Arc(label, source, destination);
            m_aryArcs.Add(a);
            return a;
        }

        /// <summary>
        /// Returns layers from the sinks upward, so index 0 holds nodes without out-arcs. Arcs may
        /// come back reversed, and a graph with no nodes yields a single empty layer.
        /// </summary>
        public List<List<Node>> Order()
        {
            RemoveCycles();
            List<List<Node>> Layers = new List<List<Node>>();
            AssignLayers(-1, Layers);
            return Layers;
        }

        private void RemoveCycles()
        {
            var Sources = new List<Node>(m_aryNodes.Count);
            var Sinks = new List<Node>(m_aryNodes.Count);

            // Peels sink-like and source-like nodes until a full pass removes none. A node is
            // sink-like when it has no out-arcs or every out-arc, self-loops aside, leads to a
            // node already marked 3; source-like likewise for in-arcs and 1. The sink test wins
            // when both hold.
            bool bChanged = true;
            while (bChanged)
            {
                bChanged = false;
                for (int n = 0; n < m_aryNodes.Count; n++)
                {
                    Node v = m_aryNodes[n];

                    if (v.IsSink() || v.AllOutArcsOrder(3))
                    {
                        // Each new sink goes to the front: with an arc from A to B, B is peeled
                        // first and A later, giving the order A, B.
                        Sinks.Insert(0, v);
                        // n-- keeps the loop on the same index after removal, so the node that
                        // slid into it is not skipped.
                        m_aryNodes.Remove(m_aryNodes[n--]);
                        v.Order = 3;
                        bChanged = true;
                    }
                    else if (v.IsSource() || v.AllInArcsOrder(1))
                    {
                        Sources.Add(v);
                        m_aryNodes.Remove(m_aryNodes[n--]);
                        v.Order = 1;
                        bChanged = true;
                    }
                }
            }

            // The nodes left here could not be peeled; they are ordered by Degree, highest first.
            m_aryNodes.Sort(delegate(Node a, Node b) { return (b.Degree - a.Degree); });

            // Builds the final sequence of sources, then the remaining middle nodes, then sinks,
            // in one list by padding Sources with nulls and overwriting the tail. E.g. 2 sources,
            // 3 middle nodes and 1 sink take positions 0-1, 2-4 and 5.
            int n1 = Sources.Count;

            for (int n = n1; n < (n1 + m_aryNodes.Count + Sinks.Count); n++)
                Sources.Add(null);

            for (int n = 0; n < m_aryNodes.Count; n++)
                Sources[n1 + n] = m_aryNodes[n];

            n1 += m_aryNodes.Count;

            for (int n = 0; n < Sinks.Count; n++)
                Sources[n1 + n] = Sinks[n];

            m_aryNodes = Sources;

            // Order temporarily holds each node's position in that sequence.
            for (int n = 0; n < m_aryNodes.Count; n++)
                m_aryNodes[n].Order = n;

            for (int n = 0; n < m_aryNodes.Count; n++)
            {
                Node v = m_aryNodes[n];
                for (int n1i = 0; n1i < v.OutArcs.Count; n1i++)
                {
                    var e = v.OutArcs[n1i];

                    // An out-arc to an earlier position is reversed; the reversal removes it from
                    // v.OutArcs, hence n1i-- to revisit the same index. Self-loops have equal
                    // positions and stay as they are, and every other arc ends up pointing
                    // forward, so the graph becomes acyclic.
                    if (e.Destination.Order < n)
                    {
                        e.Reverse();
                        n1i--;
                    }
                }
            }

            // Reset so that AssignLayers can read -1 as not yet numbered.
            for (int n = 0; n < m_aryNodes.Count; n++)
                m_aryNodes[n].Order = -1;
        }

        private void AssignLayers(int nWidth, List<List<Node>> Layers)
        {
            // -1 sets the width limit to the node count, which is what Order passes.
            if (nWidth == -1)
                nWidth = m_aryNodes.Count;

            for (int n = 0; n < m_aryNodes.Count; n++)
                if (m_aryNodes[n].InArcs.Count > 0)
                {
                    // Sorting in-arcs by source Degree, highest first, fixes the sequence CompCGL
                    // compares below.
                    m_aryNodes[n].InArcs.Sort(delegate(Arc a, Arc b) { return (b.Source.Degree - a.Source.Degree); });
                }

            int ordered = 0;

            Set<Node> distinct = new Set<Node>();
            // Sources are numbered first, in list order; all other nodes wait in the set.
            for (int n = 0; n < m_aryNodes.Count; n++)
                if (m_aryNodes[n].IsSource())
                    m_aryNodes[n].Order = ordered++;
                else
                    distinct.Add(m_aryNodes[n]);


            // Each round numbers one node whose predecessors, self-loops aside, are all numbered.
            // Since RemoveCycles left the graph acyclic, such a candidate exists while the set is
            // non-empty.
            while (distinct.Count > 0)
            {
                var list = new List<Node>();
                foreach (Node d in distinct)
                    if (d.AllInArcsLabeled())
                        list.Add(d);

                // The candidate whose in-arc source numbers compare lowest under CompCGL gets the
                // next number.
                list.Sort(delegate (Node a, Node b) { return CompCGL(a.InArcs, 0, b.InArcs, 0); });
                {
                    Node v = list[0];
                    v.Order = ordered++;
                    distinct.Remove(v);
                }
            }

            int n1 = 0, nLayer = 0;

            bool bUnlayered = true;
            Layers.Add(new List<Node>());

            // Each pass scans all unlayered nodes, picks among those whose targets all sit in
            // strictly lower layers the one with the highest number, and places it in the current
            // layer. The loop ends on a pass that finds no unlayered node.
            while (bUnlayered)
            {
                Node pv = null;
                bUnlayered = false;

                for (int n = 0; n < m_aryNodes.Count; n++)
                {
                    Node v = m_aryNodes[n];
                    if (v.Layer == -1)
                    {
                        if (v.AllOutArcsLayered(nLayer))
                            if ((pv == null) || ((pv != null) && (v.Order > pv.Order)))
                                pv = v;

                        bUnlayered = true;
                    }
                }

                if (pv != null)
                {
                    pv.Layer = nLayer;
                    n1++;
                    Layers[nLayer].Add(pv);
                }

                if (bUnlayered)
                {
                    // A new layer starts when no node fits the current one or it already holds
                    // nWidth nodes; n1 counts the nodes in the current layer.
                    if ((pv == null) || (n1 == nWidth))
                    {
                        n1 = 0;
                        nLayer++;

                        Layers.Add(new List<Node>());
                    }
                }
            }
        }

        /// <summary>
        /// Lexicographic comparison of two in-arc lists by their source numbers, starting at the
        /// given indexes. E.g. sources numbered [2,5] against [2,7]: equal at 2, then 5 &lt; 7
        /// gives -1. A list that runs out first compares lower, so [2] against [2,5] gives -1, and
        /// two exhausted lists give 0.
        /// </summary>
        private static int CompCGL(List<Arc> vs, int ns, List<Arc> vt, int nt)
        {
            if ((ns >= vs.Count) && (nt < vt.Count))
                return -1;

            if ((ns < vs.Count) && (nt < vt.Count))
            {
                if (vs[ns].Source.Order < vt[nt].Source.Order)
                    return -1;

                if (vs[ns].Source.Order > vt[nt].Source.Order)
                    return +1;

                return CompCGL(vs, ns + 1, vt, nt + 1);
            }

            if ((ns >= vs.Count) && (nt >= vt.Count))
                return 0;

            // Only case left: vs still has entries while vt is exhausted.
            return +1;
        }

    }
}
