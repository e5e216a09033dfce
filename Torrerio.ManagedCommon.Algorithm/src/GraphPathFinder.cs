/*
 * Finds a path by depth-first search over the neighbours of each point. The current route is kept
 * in one shared GraphPath, and points on it are marked Visited. The first complete route is copied
 * into _path newest first, so end is at index 0 and start is last. The public methods reset _path,
 * run the search and read the first step from start off that array. The static methods pick the
 * neighbour nearest to end by distance and do no search.
 */
using System.Linq;
using System.Collections.Generic;

namespace Torrerio.ManagedCommon.Algorithm
{
	public class GraphPathFinder
	{
		private GraphPath _pointsOnPath;
		private IGraphicPoint[] _path;

		public GraphPathFinder()
		{
			_pointsOnPath = new GraphPath();
		}

		private bool GetPathForTwoPoints( IGraphicPoint start , IGraphicPoint end )
		{
			return GetPathForTwoPoints( start , end , false );
		}

		private bool GetPathForTwoPoints( IGraphicPoint start , IGraphicPoint end , bool allowEndBlocked )
		{
			bool found = false;
			// A blocked end fails at once unless allowEndBlocked is set.
			if( !allowEndBlocked && end.Blocked )
				return false;
			// A push refused by the turn limit cuts off this branch before start is marked.
			if( !_pointsOnPath.Push( start ) )
				return false;
			start.Visited = true;
			for( IGraphicPoint point = start.GetFirstNeighbor( end ) ; point != null && !found ; point = start.GetNextNeighbor() )
			{
				if( point == end )
				{
					if( !_pointsOnPath.Push( point ) )
						break;
					// The route is copied before the stack unwinds on return.
					_path = new IGraphicPoint[_pointsOnPath.Count];
					_pointsOnPath.CopyTo( _path , 0 );
					// end is popped and unmarked at once so it stays usable for later searches.
					_pointsOnPath.Pop().Visited = false;
					found = true;
					break;
				}
				if( !point.Visited && !point.Blocked && GetPathForTwoPoints( point , end , allowEndBlocked ) )
				{
					found = true;
					break;
				}
			}
			// Each call that pushed start pops it and clears Visited, which restores the stack and
			// the flags as they were before the call.
			_pointsOnPath.Pop().Visited = false;
			return found;
		}

		public IEnumerable<IGraphicPoint> GetPathsForTwoPoints( IGraphicPoint start , IGraphicPoint end , bool allowEndBlocked )
		{
			_path = null;
			GetPathForTwoPoints( start , end , allowEndBlocked );
			return _path;
		}

		public IGraphicPoint GetMovingNeighborPoint( IGraphicPoint start , IGraphicPoint end , bool allowEndBlocked )
		{
			IEnumerable<IGraphicPoint> pathPoints = GetPathsForTwoPoints( start , end , allowEndBlocked );
			if( pathPoints == null || pathPoints.Count() < 2 )
			{
				return null;
			}
			// For example, the array [end, B, start] has Count 3, and index 1 gives B, the point
			// after start.
			return pathPoints.ElementAt( pathPoints.Count() - 2 );
		}

		public LineDirection GetMovingDirection( IGraphicPoint start , IGraphicPoint end , bool allowEndBlocked )
		{
			IGraphicPoint neighbor = GetMovingNeighborPoint( start , end , allowEndBlocked );
			if( neighbor != null )
			{
				return start.GetDirection( neighbor );
			}
			return LineDirection.Unknown;
		}

		public static IGraphicPoint GetMovingPacmanNeighborPoint( IGraphicPoint start , IGraphicPoint end )
		{
			// Ties keep the earlier neighbour because the comparison is strict. If start has no
			// neighbours, the method returns null.
			IGraphicPoint result = start.GetFirstNeighbor( end );
			double shortest = double.MaxValue;
			IGraphicPoint nearest = result;
			while( result != null )
			{
				double distance = LineHelper.GetDistance( result.Position , end.Position );
				if( distance < shortest )
				{
					shortest = distance;
					nearest = result;
				}
				result = start.GetNextNeighbor();
			}
			return nearest;
		}

		public static LineDirection GetMovingPacmanDirection( IGraphicPoint start , IGraphicPoint end )
		{
			return start.GetDirection( GetMovingPacmanNeighborPoint( start , end ) );
		}

		public int MaxTurnsInPath
		{
			get { return _pointsOnPath.MaxTurns; }
			set { _pointsOnPath.MaxTurns = value; }
		}
	}
}
