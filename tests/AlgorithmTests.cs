/*
 * Checks the grid path finder, the Dijkstra and Floyd path tables, the weighted route engine and
 * the line helpers against small hand-built cases. Boards come from strings, one per row, and each
 * character becomes a Cell at [x, y], with '#' making it a wall. The expected results fix
 * behaviour a change must keep: paths run from the end back to the start, a turn limit or a walled
 * end gives null, and an unreachable route place keeps int.MaxValue.
 */
using System.Linq;
using System.Windows;
using Torrerio.ManagedCommon.Algorithm;
using Xunit;

namespace Torrerio.Tests
{
    public class AlgorithmTests
    {
        /// <summary>
        /// A board cell as a game derives it: '#' is a wall, anything else is empty.
        /// </summary>
        private class Cell : ArrayGraphCell
        {
            private readonly bool m_wall;

            public Cell(int x, int y, ArrayGraph graph, bool wall)
                : base(x, y, 0, 0, graph)
            {
                m_wall = wall;
            }

            public override bool IsEmpty
            {
                get { return !m_wall; }
            }
        }

        /// <summary>
        /// Width comes from the first row and height from the row count, so all rows must be
        /// equally long and at least one must be given. For example, Board("...", ".#.", "...") is
        /// a 3 by 3 graph whose only wall is at [1, 1].
        /// </summary>
        private static ArrayGraph Board(params string[] rows)
        {
            var graph = new ArrayGraph(rows[0].Length, rows.Length);
            for (int y = 0; y < rows.Length; y++)
            {
                for (int x = 0; x < rows[y].Length; x++)
                {
                    graph[x, y] = new Cell(x, y, graph, rows[y][x] == '#');
                }
            }
            return graph;
        }

        [Fact]
        public void PathFinderGoesAroundAWall()
        {
            // Start and end sit on either side of the central wall, so the top and bottom detours
            // both take four steps; the expected path takes the bottom one.
            var graph = Board("...", ".#.", "...");
            var finder = new GraphPathFinder();
            var path = finder.GetPathsForTwoPoints(graph[0, 1], graph[2, 1], false).ToArray();

            // The path runs from the end back to the start.
            Assert.Equal(new[] { graph[2, 1], graph[2, 2], graph[1, 2], graph[0, 2], graph[0, 1] }, path);
            // The first step from the start is [0, 2], one cell below it, which is why the
            // direction is Down.
            Assert.Same(graph[0, 2], finder.GetMovingNeighborPoint(graph[0, 1], graph[2, 1], false));
            Assert.Equal(LineDirection.Down, finder.GetMovingDirection(graph[0, 1], graph[2, 1], false));
        }

        [Fact]
        public void PathFinderKeepsToTheTurnLimitAndBlockedEnds()
        {
            var graph = Board("...", ".#.", "...");
            // The detour turns twice (down, then right, then up), so a limit of one gives no path
            // and Unknown, while a limit of two gives the five-cell path.
            var finder = new GraphPathFinder { MaxTurnsInPath = 1 };
            Assert.Null(finder.GetPathsForTwoPoints(graph[0, 1], graph[2, 1], false));
            Assert.Equal(LineDirection.Unknown, finder.GetMovingDirection(graph[0, 1], graph[2, 1], false));
            finder.MaxTurnsInPath = 2;
            Assert.Equal(5, finder.GetPathsForTwoPoints(graph[0, 1], graph[2, 1], false).Count());

            // The end [1, 1] is the wall, so it is refused unless the last argument is true, which
            // gives a two-cell path, end first.
            Assert.Null(finder.GetPathsForTwoPoints(graph[0, 1], graph[1, 1], false));
            Assert.Equal(new[] { graph[1, 1], graph[0, 1] }, finder.GetPathsForTwoPoints(graph[0, 1], graph[1, 1], true));
        }

        [Fact]
        public void DijkstraAndFloydTablesHoldDistancesAndSteps()
        {
            var line = Board("....");
            var dijkstra = new GraphAlogrithm.GraphPathArray(4);
            GraphAlogrithm.DijkstraFindshortestPaths(line[0], dijkstra);
            Assert.Equal(new ushort[] { 0, 1, 2, 3 }, Enumerable.Range(0, 4).Select(j => dijkstra[0, j].Distance));
            // Previous holds the node just before the end, here 2 on the way from 0 to 3; on this
            // one-row board node numbers equal x.
            Assert.Equal(2, dijkstra[0, 3].Previous);

            var floyd = new GraphAlogrithm.GraphPathArray(4);
            GraphAlogrithm.FloydCreateShortestPaths(floyd, line);
            Assert.Equal(3, floyd[3, 0].Distance);
            Assert.Equal(2, floyd[0, 3].Previous);
            // GetFirstNodeOnPath gives the first step away from the source: 1 going from 0 to 3,
            // and 2 coming back from 3 to 0.
            Assert.Equal(1, floyd.GetFirstNodeOnPath(0, 3));
            Assert.Equal(2, floyd.GetFirstNodeOnPath(3, 0));

            var walled = Board("...", ".#.", "...");
            var table = new GraphAlogrithm.GraphPathArray(9);
            GraphAlogrithm.FloydCreateShortestPaths(table, walled);
            // The table can also be indexed by cells; the way round the wall is four steps, and a
            // path onto the wall itself is invalid.
            Assert.Equal(4, table[walled[0, 1], walled[2, 1]].Distance);
            Assert.False(table[walled[0, 1], walled[1, 1]].IsValidPath);
        }

        [Fact]
        public void RouteEngineFindsCheapestCostsAndLeavesUnreachablePlaces()
        {
            var home = new ShortestRouteEngine.Location { Identifier = "home" };
            var shop = new ShortestRouteEngine.Location { Identifier = "shop" };
            var office = new ShortestRouteEngine.Location { Identifier = "office" };
            var island = new ShortestRouteEngine.Location { Identifier = "island" };
            var engine = new ShortestRouteEngine();
            engine.Locations.AddRange(new[] { home, shop, office, island });
            engine.Connections.Add(new ShortestRouteEngine.Connection(home, office, 7));
            engine.Connections.Add(new ShortestRouteEngine.Connection(home, shop, 2));
            engine.Connections.Add(new ShortestRouteEngine.Connection(shop, office, 3));
            engine.Connections.Add(new ShortestRouteEngine.Connection(island, home, 1));

            // Going through the shop costs 2 + 3 = 5, less than the direct 7, so that route wins
            // and lists its connections in travel order. The island is joined only by a connection
            // from island to home, and from home it stays at int.MaxValue with no connections.
            var routes = engine.CalculateMinCost(home);
            Assert.Equal(5, routes[office].Cost);
            Assert.Equal(new[] { shop, office }, routes[office].Connections.Select(connection => connection.B));
            Assert.Equal(int.MaxValue, routes[island].Cost);
            Assert.Empty(routes[island].Connections);
        }

        [Fact]
        public void LineHelperDirections()
        {
            Assert.Equal(LineDirection.Up, LineHelper.GetLineDirection(new Point(1, 5), new Point(1, 2)));
            // From (3, 0) to (1, 9) the answer is Left even though y changes more; y grows
            // downward, as the Up case above shows.
            Assert.Equal(LineDirection.Left, LineHelper.GetLineDirection(new Point(3, 0), new Point(1, 9)));
            Assert.Equal(LineDirection.Down, LineHelper.GetOppositeDirection(LineDirection.Up));
            Assert.Equal(LineDirection.Unknown, LineHelper.GetOppositeDirection(LineDirection.Unknown));
            Assert.True(LineDirection.Right.IsHorizonDirection());
            Assert.False(LineDirection.Down.IsHorizonDirection());
            // Points are not clamped at zero: three up from y = 2 gives y = -1.
            Assert.Equal(new Point(1, -1), LineHelper.GetPointInLine(new Point(1, 2), LineDirection.Up, 3));
            Assert.Equal(5, LineHelper.GetDistance(new Point(0, 0), new Point(3, 4)));
        }
    }
}
