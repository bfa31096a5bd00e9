/*
 * Turns a set of 3D curves into an undirected graph and then splits that graph into chains of
 * consecutive curves. CreateFrom makes one node per distinct end point, links the two end nodes of
 * each curve to each other and stores the curve as a rib. FindRibSequences starts a walk at each
 * node with exactly one neighbour. GetSequence then moves to the one neighbour not yet visited and
 * collects the rib joining each pair of nodes. The walk ends when no unvisited neighbour is left.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Pelvira.Geometry;

namespace VelleVel.Algorithms
{
    /// <summary>
    /// Граф.
    /// </summary>
    public class Graph<TNode, TRib>
    {
        /// <summary>
        /// Nodes and ribs are kept in insertion order; AddNode and AddEdge skip an item already
        /// present, using reference equality unless the types override Equals.
        /// </summary>
        private readonly List<Node<TNode>> m_nodes = new List<Node<TNode>>();
        private readonly List<Rib<TRib, TNode>> m_ribs = new List<Rib<TRib, TNode>>();

        /// <summary>
        /// Добавить узел.
        /// </summary>
        public void AddNode(Node<TNode> node)
        {
            if (!m_nodes.Contains(node))
            {
                m_nodes.Add(node);
            }
        }

        /// <summary>
        /// Добавить ребро.
        /// </summary>
        public void AddEdge(Rib<TRib, TNode> rib)
        {
            if (!m_ribs.Contains(rib))
            {
                m_ribs.Add(rib);
            }
        }

        public static Graph<Point3d, Curve3d> CreateFrom(IEnumerable<Curve3d> curves)
        {
            var graph = new Graph<Point3d, Curve3d>();
            var nodes = new List<Node<Point3d>>();
            var ribs = new List<Rib<Curve3d, Point3d>>();

            foreach (var curve in curves)
            {
                // The points come back through the ref arguments, and the return values of
                // HasStartPoint and HasEndPoint are not used here.
                Point3d startPoint = default; curve.HasStartPoint(ref startPoint);
                Point3d endPoint = default; curve.HasEndPoint(ref endPoint);

                // Points are matched with exact ==, so end points that differ by any amount give
                // separate nodes. SingleOrDefault cannot meet two matches here, because a point
                // gets a new node only after this lookup has failed.
                var node1 = nodes.SingleOrDefault(x => x.Value == startPoint);

                if (node1 == null)
                {
                    node1 = new Node<Point3d>(startPoint);
                    nodes.Add(node1);
                }

                var node2 = nodes.SingleOrDefault(x => x.Value == endPoint);

                if (node2 == null)
                {
                    node2 = new Node<Point3d>(endPoint);
                    nodes.Add(node2);
                }

                // Neighbour links are made in both directions, which keeps the graph undirected.
                // AddNeighbor drops repeats, so two curves between the same two points give one
                // neighbour link but two ribs.
                node1.AddNeighbor(node2);
                node2.AddNeighbor(node1);

                var rib = new Rib<Curve3d, Point3d>(curve, node1, node2);
                ribs.Add(rib);
            }

            nodes.ForEach(x => graph.AddNode(x));
            ribs.ForEach(x => graph.AddEdge(x));

            return graph;
        }

        /// <summary>
        /// Найти последовательности ребер.
        /// </summary>
        public List<RibSequence<TRib, TNode>> FindRibSequences()
        {
            var ribSequences = new List<RibSequence<TRib, TNode>>();
            var visitedNodes = new List<Node<TNode>>();

            // Only nodes with exactly one neighbour start a chain, so a closed loop in which every
            // node has two neighbours yields no sequence.
            var startNodes = m_nodes.Where(x => x.Neigbors.Count == 1);

            foreach (var node in startNodes)
            {
                if (!visitedNodes.Contains(node))
                {
                    // Both ends of a found chain are marked as visited. For curves A-B and B-C the
                    // walk from A returns [AB, BC] ending at C, and C is then skipped so the same
                    // chain is not found again from the other end.
                    visitedNodes.Add(node);

                    var ribSequence = GetSequence(node);

                    // A chain is empty only when the start node's sole neighbour is itself, which
                    // happens for a curve whose start and end points are equal.
                    if (ribSequence.Count != 0)
                    {
                        ribSequences.Add(ribSequence);
                        visitedNodes.Add(ribSequence.EndNode);
                    }
                }
            }

            return ribSequences;
        }

        private RibSequence<TRib, TNode> GetSequence(Node<TNode> beginNode)
        {
            var ribs = new List<Rib<TRib, TNode>>();

            var visitedNodes = new List<Node<TNode>>();

            var startNode = beginNode;

            while (true)
            {
                visitedNodes.Add(startNode);

                // Except removes nodes already passed, so the walk never steps back.
                // SingleOrDefault throws at a node with two or more unvisited neighbours, so the
                // walk expects each inner node to have at most one way onward.
                var nextNode = startNode.Neigbors.Except(visitedNodes).SingleOrDefault();

                if (nextNode == null)
                {
                    // The walk stops at a dead end or where every neighbour has already been
                    // passed. startNode is then the last node reached and becomes EndNode.
                    return new RibSequence<TRib, TNode>(ribs, beginNode, startNode);
                }

                // Single expects exactly one rib whose nodes include both startNode and nextNode.
                var rib = m_ribs.Single(x => x.ContainsNodes(startNode, nextNode));

                ribs.Add(rib);

                startNode = nextNode;
            }
        }
    }

    /// <summary>
    /// Последовательность ребер.
    /// </summary>
    public partial class RibSequence<TRib, TNode> : ReadOnlyCollection<Rib<TRib, TNode>>
    {
        /// <summary>
        /// ReadOnlyCollection wraps the given list rather than copying it, so the sequence reflects
        /// that list.
        /// </summary>
        public RibSequence(IList<Rib<TRib, TNode>> ribs, Node<TNode> startNode, Node<TNode> endNode) : base(ribs)
        {
            StartNode = startNode;
            EndNode = endNode;
        }

        public Node<TNode> StartNode { get; private set; }

        public Node<TNode> EndNode { get; private set; }
    }

    /// <summary>
    /// Узел графа.
    /// </summary>
    public class Node<TNode>
    {
        private readonly TNode m_value;
        private readonly List<Node<TNode>> m_neighbors = new List<Node<TNode>>();

        public Node(TNode value)
        {
            m_value = value;
        }

        /// <summary>
        /// Соседи.
        /// </summary>
        public IReadOnlyCollection<Node<TNode>> Neigbors => m_neighbors;

        /// <summary>
        /// Значение узла.
        /// </summary>
        public TNode Value => m_value;

        /// <summary>
        /// Добавить соседа.
        /// </summary>
        public void AddNeighbor(Node<TNode> node)
        {
            if (!m_neighbors.Contains(node))
            {
                m_neighbors.Add(node);
            }
        }
    }

    /// <summary>
    /// Ребро графа.
    /// </summary>
    public class Rib<TRib, TNode>
    {
        private readonly TRib m_value;
        private readonly Node<TNode>[] m_nodes = new Node<TNode>[2];

        public Rib(TRib value, Node<TNode> first, Node<TNode> second)
        {
            m_value = value;
            m_nodes[0] = first;
            m_nodes[1] = second;
        }

        /// <summary>
        /// Значение ребра.
        /// </summary>
        public TRib Value => m_value;

        /// <summary>
        /// Содержит ли узлы.
        /// </summary>
        public bool ContainsNodes(Node<TNode> first, Node<TNode> second)
        {
            // The order of the two nodes does not matter, so a rib matches (a, b) and (b, a)
            // alike.
            return m_nodes.Contains(first) && m_nodes.Contains(second);
        }
    }
}
