/*
 * Holds the points of the path being built as a stack and counts the direction changes between
 * consecutive steps. Push compares the new step with the last step and refuses the point once the
 * turn limit is reached. Pop recomputes the direction from the points that remain. Count and
 * CopyTo let a caller take a snapshot of the stack.
 */
using System.Windows;
using System.Collections.Generic;

namespace Torrerio.ManagedCommon.Algorithm
{
	public class GraphPath
	{
		private Stack<IGraphicPoint> _pointsOnPath;
		private int _turns;
		private LineDirection _direction;

		public GraphPath()
		{
			_pointsOnPath = new Stack<IGraphicPoint>();
			_turns = 0;
			_direction = LineDirection.Unknown;
		}

		public bool Push( IGraphicPoint point )
		{
			if( _pointsOnPath.Count > 0 )
			{
				LineDirection currentDirection = LineHelper.GetLineDirection( _pointsOnPath.Peek().Position , point.Position );
				// The first step only sets the direction, so two points give zero turns. For
				// example, stepping Right and then Down counts one turn.
				if( _direction != LineDirection.Unknown && currentDirection != _direction )
				{
					// A MaxTurns of zero or less means there is no limit. A refused point is not
					// pushed and the state is left unchanged.
					if( MaxTurns > 0 && _turns >= MaxTurns )
					{
						return false;
					}
					_turns = _turns + 1;
				}
				_direction = currentDirection;
			}
			_pointsOnPath.Push( point );
			return true;
		}

		public IGraphicPoint Pop()
		{
			IGraphicPoint last = _pointsOnPath.Pop();
			// lastLast is popped for a moment so the point below it can be peeked, then it is
			// pushed back.
			if( _turns > 0 && _pointsOnPath.Count > 1 )
			{
				IGraphicPoint lastLast = _pointsOnPath.Pop();
				LineDirection currentDirection = LineHelper.GetLineDirection( _pointsOnPath.Peek().Position , lastLast.Position );
				if( currentDirection != _direction )
				{
					_turns--;
					_direction = currentDirection;
				}
				_pointsOnPath.Push( lastLast );
			}
			// With one point or none there is no step left, so the turn count and the direction
			// reset.
			if( _pointsOnPath.Count <= 1 )
			{
				_turns = 0;
				_direction = LineDirection.Unknown;
			}
			return last;
		}

		public int Count
		{
			get { return _pointsOnPath.Count; }
		}

		/// <summary>
		/// Stack CopyTo writes the top first, so the array starts with the newest point.
		/// </summary>
		public void CopyTo( IGraphicPoint[] arrary , int arrayIndex )
		{
			_pointsOnPath.CopyTo( arrary , arrayIndex );
		}

		public int MaxTurns { get; set; }
	}
}
