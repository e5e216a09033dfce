/*
 * A node of the search graph: its position, its index, whether it is blocked, and a Visited flag
 * that the finder sets and clears. Neighbours are walked like a cursor, where GetFirstNeighbor
 * starts the walk and GetNextNeighbor continues it until null.
 */
using System.Windows;

namespace Torrerio.ManagedCommon.Algorithm
{
	public interface IGraphicPoint
	{
		bool Blocked { get; }

		IGraphicPoint GetFirstNeighbor();

		IGraphicPoint GetFirstNeighbor( IGraphicPoint target );

		IGraphicPoint GetFirstNeighbor( IGraphicPoint target , bool oppositeDirection );

		IGraphicPoint GetNextNeighbor();

		IGraphicPoint GetNeighbor( LineDirection direction );

		LineDirection GetDirection( IGraphicPoint Neighbor );

		bool IsNeighborOf( IGraphicPoint Neighbor );

		bool IsMatched( IGraphicPoint point );

		bool Visited { get; set; }

		Point Position { get; }

		int Index { get; }
	}
}
