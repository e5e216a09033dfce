/*
 * Computes shortest paths over IGraphicPoint graphs with unit edge lengths, storing the results in
 * a square table of GraphPathInfo entries indexed by point Index. BFS drives the neighbour
 * enumeration and the Visited flags, and DijkstraFindshortestPaths plugs a relaxation step into it
 * as the callback. FloydCreateShortestPaths fills the whole table from an ArrayGraph in three
 * passes. GraphPathInfo uses ushort.MaxValue to mark no distance or no index, so point indices and
 * distances must stay below it, and GraphPathArray also keeps a packed byte copy of each path's
 * first hop.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Torrerio.ManagedCommon.Algorithm
{
    public class GraphAlogrithm
    {
        /// <summary>
        /// One entry per pair (source, target). Distance is the length of the best known path,
        /// Previous is the node just before the target, and First is the node right after the
        /// source.
        /// </summary>
        public class GraphPathInfo
        {
            /// <summary>
            /// Starts as no path, with all three fields holding the MaxValue mark.
            /// </summary>
            public GraphPathInfo()
                :this(InvalidDistance, InvalidIndex, InvalidIndex)
            {

            }

            public GraphPathInfo(ushort distance, ushort previous, ushort first)
            {
                this.Distance = distance;
                this.Previous = previous;
                this.First = first;
            }
            public ushort Distance { get; set; }
            public ushort Previous { get; set; }
            public ushort First { get; set; }

            public bool IsValidPath
            {
                get
                {
                    return this.Distance != InvalidDistance;
                }
            }

            public bool HasValidFirst
            {
                get
                {
                    return this.First != InvalidIndex;
                }
            }

            public bool HasValidPrevious
            {
                get
                {
                    return this.Previous != InvalidIndex;
                }
            }


            /// <summary>
            /// Serializes as Distance;Previous;First, for example 3;12;5, which is the form
            /// FromString reads back.
            /// </summary>
            public override string ToString()
            {
                return Distance.ToString() + elementSeperator + Previous.ToString() + elementSeperator + First.ToString();
            }

            /// <summary>
            /// The string needs at least three parts that parse as unsigned 16-bit values;
            /// otherwise Convert or the array access throws.
            /// </summary>
            public static GraphPathInfo FromString(string s)
            {
                string[] cells = s.Split(elementSeperator);
                return new GraphPathInfo(Convert.ToUInt16(cells[0]),
                    Convert.ToUInt16(cells[1]), Convert.ToUInt16(cells[2]));
            }

            public const ushort InvalidDistance = ushort.MaxValue;
            public const ushort InvalidIndex = ushort.MaxValue;
            public const ushort DistanceBetweenNeighbor = 1;

            public const char elementSeperator = ';';
        }


        public delegate bool GraphBfsDelegate(IGraphicPoint startPoint, IGraphicPoint currentPoint);


        /// <summary>
        /// Visits every point reachable from startPoint in breadth-first order, calling callback
        /// once for each newly reached point, always with startPoint as the first argument. A false
        /// return stops the walk at once. Blocked is not consulted here, so reachability depends on
        /// the neighbour enumeration and the callback. Visited marks prevent revisits during the
        /// walk and are cleared before returning.
        /// </summary>
        public static void BFS(IGraphicPoint startPoint, GraphBfsDelegate callback)
        {
            Queue<IGraphicPoint> queue = new Queue<IGraphicPoint>();
            // queue holds points still to be expanded. queueUnVisited records every point marked
            // Visited so it can be reset at the end, including the start, which never enters
            // queue.
            Queue<IGraphicPoint> queueUnVisited = new Queue<IGraphicPoint>();
            IGraphicPoint start = startPoint;
            bool stopped = false;

            // An already visited start is not reported to callback, but its neighbours are still
            // expanded.
            if (!startPoint.Visited)
            {
                // If the callback rejects the start itself, nothing is marked and the loop below
                // does not run.
                if (!callback(startPoint, startPoint))
                {
                    stopped = true;
                }
                else
                {
                    startPoint.Visited = true;
                    queueUnVisited.Enqueue(startPoint);
                }
            }

            while (!stopped)
            {
                for (IGraphicPoint nextNeighbor = start.GetFirstNeighbor(); nextNeighbor != null; nextNeighbor = start.GetNextNeighbor())
                {
                    if (!nextNeighbor.Visited)
                    {
                        if (!callback(startPoint, nextNeighbor))
                        {
                            stopped = true;
                            break;
                        }
                        // A point is marked only after the callback accepts it, so a rejected
                        // point stays unmarked.
                        nextNeighbor.Visited = true;
                        queueUnVisited.Enqueue(nextNeighbor);
                        queue.Enqueue(nextNeighbor);
                    }
                }
                if (stopped)
                {
                    break;
                }
                if (queue.Count > 0)
                {
                    start = queue.Dequeue();
                    //dequeued is null
                    if (start == null)
                    {
                        break;
                    }
                }
                else
                {
                    break;
                }
            }

            // This runs even after an early stop, so every Visited flag set during the call ends
            // false.
            while (queueUnVisited.Count > 0)
            {
                queueUnVisited.Dequeue().Visited = false;
            }
        }


        //The Dijkstra’s shortest path algorithm
        public static void DijkstraFindshortestPaths(IGraphicPoint point, GraphPathArray arrayDistance)
        {
            // Relaxes each reached point against its neighbours: the edge entry is set to 1, and
            // the start-to-current distance drops when a path through a neighbour is shorter. With
            // start-to-neighbour at 2 and current at 5, current becomes 3 and its Previous becomes
            // the neighbour's Index. The callback uses currentPoint's own neighbour cursor, while
            // BFS is iterating a different point's cursor, so the two do not interfere.
            BFS(point, delegate(IGraphicPoint startPoint, IGraphicPoint currentPoint)
            {
                for (IGraphicPoint nextNeighbor = currentPoint.GetFirstNeighbor();
                    nextNeighbor != null;
                    nextNeighbor = currentPoint.GetNextNeighbor())
                {
                    arrayDistance[currentPoint, nextNeighbor].Distance = GraphPathInfo.DistanceBetweenNeighbor;
                    // there is path from source to the nextNeighbor
                    if (arrayDistance[startPoint, nextNeighbor].IsValidPath
                        // the path from source to current through nextNeighbor is shorter
                        && arrayDistance[startPoint, currentPoint].Distance
                        > arrayDistance[startPoint, nextNeighbor].Distance + arrayDistance[currentPoint, nextNeighbor].Distance)
                    {
                        arrayDistance[startPoint, currentPoint].Distance = (ushort)(arrayDistance[startPoint, nextNeighbor].Distance + arrayDistance[currentPoint, nextNeighbor].Distance);
                        // Previous is the node just before currentPoint on the path, as in Floyd.
                        arrayDistance[startPoint, currentPoint].Previous = (ushort)nextNeighbor.Index;
                    }
                }
                return true;
            });
        }

        //construct the floyd

        public static void FloydCreateShortestPaths(GraphPathArray graphPathArray, ArrayGraph graph)
        {
            // Pass one builds the adjacency table. The diagonal gets 0, four-way neighbours get 1
            // when neither is blocked, and all other pairs get no path; Previous is the source for
            // direct edges. NumberOfCells must match the size given to GraphPathArray.
            for (ushort i = 0; i < graph.NumberOfCells; i++)
                for (ushort j = 0; j < graph.NumberOfCells; j++)
                {
                    if (i == j)
                    {
                        graphPathArray[i, j].Distance = 0;
                        continue;
                    }
                    graphPathArray[i, j].Distance = graph[i].IsNeighborOf(graph[j]) && !(graph[j].IsBlocked) && !(graph[i].IsBlocked) ? GraphPathInfo.DistanceBetweenNeighbor : GraphPathInfo.InvalidDistance;
                    graphPathArray[i, j].Previous = (graphPathArray[i, j].IsValidPath ? i : GraphPathInfo.InvalidIndex);
                }

            // Runs Floyd–Warshall: with k allowed as an intermediate, i to k to j replaces i to j
            // when it is shorter. Previous is copied from the k-to-j path, because the node before
            // j on that tail is also the node before j on the joined path. The cost is n cubed
            // lookups, so 400 cells take 64 million.
            for (ushort k = 0; k < graph.NumberOfCells; k++)
                for (ushort i = 0; i < graph.NumberOfCells; i++)
                    for (ushort j = 0; j < graph.NumberOfCells; j++)
                        if (graphPathArray[i, k].IsValidPath && graphPathArray[k, j].IsValidPath && graphPathArray[i, k].Distance + graphPathArray[k, j].Distance < graphPathArray[i, j].Distance)
                        {
                            graphPathArray[i, j].Distance = (ushort)(graphPathArray[i, k].Distance + graphPathArray[k, j].Distance);
                            graphPathArray[i, j].Previous = graphPathArray[k, j].Previous;
                        }

            // Pass three finds each path's first hop by walking Previous back from j until
            // reaching i. For the path 0, 1, 2: first starts at 2 with middle = Previous[0,2] = 1,
            // then first becomes 1 with middle = Previous[0,1] = 0 = i, so the first hop is 1.
            // Diagonal entries already have First from the GraphPathArray constructor and are
            // skipped.
            for (ushort i = 0; i < graph.NumberOfCells; i++)
                for (ushort j = 0; j < graph.NumberOfCells; j++)
                {
                    if (graphPathArray[i, j].IsValidPath && !graphPathArray[i, j].HasValidFirst)
                    {
                        ushort first = j;
                        ushort middle = graphPathArray[i, j].Previous;
                        while (middle >= 0 && middle != i)
                        {
                            first = middle;
                            middle = graphPathArray[i, middle].Previous;
                        }
                        // A result is stored only when the walk ends at i.
                        if (middle == i)
                            graphPathArray.SetFirstNodeOnPath(i, j, first);
                    }
                }

        }

        /// <summary>
        /// A square table of GraphPathInfo for xSize points, indexed [source, target] by point
        /// Index.
        /// </summary>
        public class GraphPathArray
        {
            GraphPathInfo[,] _pathArray;

            // first node on each path, stored in two bytes per entry
            byte[] _firstIndexArray;

            ushort _xSize;

            public GraphPathArray(ushort xSize)
            {
                _xSize = xSize;
                _pathArray = new GraphPathInfo[xSize, xSize];
                // Two bytes per pair, with the low byte at the even offset. The diagonal First
                // values are not written here, so those bytes stay 0 unless SetFirstNodeOnPath
                // sets them.
                _firstIndexArray = new byte[xSize * xSize * 2];

                for (ushort i = 0; i < xSize; i++)
                    for (ushort j = 0; j < xSize; j++)
                    {
                        _pathArray[i, j] = new GraphPathInfo();
                        if (i == j)
                        {
                            _pathArray[i, j].Distance = 0;
                            _pathArray[i, j].Previous = i;
                            _pathArray[i, j].First = i;
                        }
                    }
            }
            public GraphPathInfo this[int x, int y]
            {

                get
                {
                    return _pathArray[x, y];
                }
            }
            public GraphPathInfo this[IGraphicPoint x, IGraphicPoint y]
            {
                get
                {
                    return _pathArray[x.Index, y.Index];
                }
            }

            /// <summary>
            /// Returns the total number of entries, xSize squared, not the side length.
            /// </summary>
            public int Length
            {
                get
                {
                    return _pathArray.Length;
                }
            }

            /// <summary>
            /// Reads only the packed copy: for pair slot k, the high byte is at 2k+1 and the low
            /// byte at 2k, so bytes 2 and 1 give 1 * 256 + 2 = 258.
            /// </summary>
            public ushort GetFirstNodeOnPath(int i, int j)
            {
                ushort result = _firstIndexArray[(i * _xSize + j) * 2 + 1];
                result <<= 8;
                result += _firstIndexArray[(i * _xSize + j) * 2];
                return result;
            }

            /// <summary>
            /// Writes both the packed bytes and the entry's First, so the two agree.
            /// </summary>
            public void SetFirstNodeOnPath(int i, int j, ushort value)
            {
                _firstIndexArray[2 * (i * _xSize + j)] = (byte)value;
                _firstIndexArray[2 * (i * _xSize + j) + 1] = (byte)(value >> 8);
                _pathArray[i, j].First = value;
            }

            /// <summary>
            /// Hands out and replaces the packed array itself. A replacement must hold xSize *
            /// xSize * 2 bytes in the same layout, and it leaves the First fields unchanged.
            /// </summary>
            public byte[] FirstNodeOnPathArrray
            {
                get
                {
                    return _firstIndexArray;
                }
                set
                {
                    _firstIndexArray = value;
                }
            }
        }

  
    }
    
}
//end namespace
