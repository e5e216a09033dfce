/*
 * Stores a rectangular grid of cells in a flat row-major array and lets each cell find its four
 * orthogonal neighbours through that grid. ArrayGraph owns the array and maps (x, y) or a Point to
 * the index x + y * XDimension. Each ArrayGraphCell keeps its coordinates, its margin widths and a
 * reference back to the grid, and implements IGraphicPoint so that graph searches can walk the
 * cells. GetFirstNeighbor picks one of eight areas from the direction of a target, and
 * GetNextNeighbor then yields neighbours in that area's preferred order, keeping the cursor in
 * per-cell fields. Whether a cell is empty comes from subclasses, and that decides blocking and
 * the straight-line scan in GetNextValid.
 */
using System.Windows;
using System;
using System.Collections.Generic;

namespace Torrerio.ManagedCommon.Algorithm
{

    /// <summary>
    /// Slots start null, and callers fill them through an indexer. Neighbour lookups return
    /// whatever a slot holds, so an unassigned slot reads as no neighbour.
    /// </summary>
    public class ArrayGraph
    {
        
        private const ushort c_distanceBetweenNeighbor = 1;

        private object _syncObject;
        private ArrayGraphCell[] _cells;
        private int _xDimension;
        private int _yDimension;

        public ArrayGraph(int xDimension, int yDimension)
        {
            _syncObject = new object();
            // There is one slot per cell, addressed row by row. A 5 x 4 grid has 20 slots, and (2,
            // 3) lands at 2 + 3 * 5 = 17.
            _cells = new ArrayGraphCell[xDimension * yDimension];
            _xDimension = xDimension;
            _yDimension = yDimension;
        }

        /// <summary>
        /// Nothing checks that x lies inside its row. On a 5-wide grid, x = 5 reaches the start of
        /// the next row, and only the final flat index is bounds-checked by the array.
        /// </summary>
        public virtual ArrayGraphCell this[int x, int y]
        {
            get
            {
                return this[x + y * _xDimension];
            }
            set
            {
                this[x + y * _xDimension]=value;
            }
        }
        /// <summary>
        /// Point coordinates are doubles, and the casts truncate toward zero, so (2.7, 1.2) reads
        /// cell (2, 1).
        /// </summary>
        public virtual ArrayGraphCell this[Point point]
        {
            get
            {
                return this[(int)point.X, (int)point.Y];
            }
            set
            {
                this[(int)point.X, (int)point.Y] = value;
            }
        }

        public virtual ArrayGraphCell this[int i] 
        {
            get
            {               
                return _cells[i];
            }
            set
            {               
                _cells[i]=value;
            }
        }

        public int NumberOfCells
        {
            get
            {             
                return _cells.Length;
            }
        }

        /// <summary>
        /// Yields cells in flat-index order, row 0 from left to right first, including any slots
        /// never assigned.
        /// </summary>
        public virtual IEnumerable<ArrayGraphCell> Collection
        {
            get
            {
                return _cells;
            }
        }

        /// <summary>
        /// Setting XDimension or YDimension leaves the array size unchanged. Index math and
        /// IsValidPoint follow the new values, while NumberOfCells keeps the old count.
        /// </summary>
        public int XDimension
        {
            get { return _xDimension; }
            set { _xDimension = value; }
        }

        public int YDimension
        {
            get { return _yDimension; }
            set { _yDimension = value; }
        }

        /// <summary>
        /// Checks each axis separately. On a 5-wide grid, (5, 0) is invalid even though its flat
        /// index 5 would pass IsValidPoint(int).
        /// </summary>
        public bool IsValidPoint(int x, int y)
        {
            return x >= 0 && x < XDimension && y >= 0 && y < YDimension;
        }
        public bool IsValidPoint(int i)
        {
            return i >= 0 && i < _cells.Length;
        }
        public bool IsValidPoint(Point p)
        {
            return IsValidPoint((int)p.X, (int)p.Y);
         }

    }

    /// <summary>
    /// Subclasses supply IsEmpty and may override IsBlocked and IsMatched. The neighbour cursor
    /// (_neighborCounter and _targetAreaIndex) lives on the cell, so only one neighbour iteration
    /// per cell can run at a time, and starting a new one resets any iteration in progress.
    /// </summary>
    public abstract class ArrayGraphCell:IGraphicPoint
    {
        /// <summary>
        /// These are the eight areas around a cell, each named with its main direction first:
        /// right_up means mostly right with some upward offset. The values index the rows of
        /// r_neighborIndexByArea, and maxCount serves only as the default in GetOpposite.
        /// </summary>
        private enum AreaIndex
        {
            up_right = 0,
            right_up = 1,
            rigth_down = 2,
            down_right=3,
            down_left = 4,
            left_down = 5,
            left_up = 6,
            up_left = 7,

            maxCount = 8
        }

        private enum NeighborIndex
        {
            left = 0,
            top = 1,
            right = 2,
            down = 3,
            Max = 4,
        }

        /// <summary>
        /// Each row gives the order in which neighbours are tried for one area. The two sides
        /// facing the target come first, led by the dominant one, and the side facing away comes
        /// last. For up_right that order is top, right, left, down.
        /// </summary>
        private readonly NeighborIndex[][] r_neighborIndexByArea = new NeighborIndex[][] 
        { 
            new NeighborIndex[]{NeighborIndex.top,NeighborIndex.right,NeighborIndex.left,NeighborIndex.down},
            new NeighborIndex[]{NeighborIndex.right,NeighborIndex.top,NeighborIndex.down,NeighborIndex.left},
            new NeighborIndex[]{NeighborIndex.right,NeighborIndex.down,NeighborIndex.top,NeighborIndex.left},
            new NeighborIndex[]{NeighborIndex.down,NeighborIndex.right,NeighborIndex.left,NeighborIndex.top},
            new NeighborIndex[]{NeighborIndex.down,NeighborIndex.left,NeighborIndex.right,NeighborIndex.top},
            new NeighborIndex[]{NeighborIndex.left,NeighborIndex.down,NeighborIndex.top,NeighborIndex.right},
            new NeighborIndex[]{NeighborIndex.left,NeighborIndex.top,NeighborIndex.down,NeighborIndex.right},
            new NeighborIndex[]{NeighborIndex.top,NeighborIndex.left,NeighborIndex.right,NeighborIndex.down},
        };
       

        private readonly int _x;
        private readonly int _y;
        /// <summary>
        /// These are the widths of the border bands, and a cell whose column or row falls inside a
        /// band reports InMargin. With _yMargin 1 and YDimension 10, rows 0 and 9 are margin rows.
        /// </summary>
        private readonly int _xMargin;
        private readonly int _yMargin;
        protected readonly ArrayGraph _graph;

        /// <summary>
        /// Read and written only through IGraphicPoint.Visited, where BFS sets the flag and later
        /// clears it.
        /// </summary>
        private bool _visited;
        /// <summary>
        /// Holds the position in the current area's four-entry order. GetNextNeighbor advances it
        /// and stops at 4.
        /// </summary>
        private int _neighborCounter;
        /// <summary>
        /// Starts as up_right. GetFirstNeighbor() without a target reuses whatever area the last
        /// targeted call left here.
        /// </summary>
        private AreaIndex _targetAreaIndex;
        public ArrayGraphCell(int x, int y,int xMargin,int yMargin, ArrayGraph collection)
        {
            _x = x;
            _y = y;          
            _graph = collection;
            _neighborCounter = 0;
            _targetAreaIndex = AreaIndex.up_right;
            _xMargin = xMargin;
            _yMargin = yMargin;
        }



        #region implement IGraphicPoint Interface
       public int X
        {
            get { return _x; }
        }

        public int Y
        {
            get { return _y; }
        }

        /// <summary>
        /// Uses the same row-major formula as ArrayGraph's indexer, read from the grid's current
        /// XDimension.
        /// </summary>
        public int Index
        {
            get
            {
                return _x + (XDimension * _y);
            }
        }

       public bool InTopMargin
        {
            get
            {
                return Y < _yMargin;
            }
        }

      public  bool InBottomMargin
        {
            get
            {
                // With _yMargin 2 and YDimension 10, the bottom margin is rows 8 and 9.
                return Y >= YDimension - _yMargin;
            }
        }
      public  bool InLeftMargin
        {
            get
            {
                return X < _xMargin;
            }
        }
      public  bool InRightMargin
        {
            get
            {
                return X >= XDimension - _xMargin;
            }
        }
      public bool InXMargin
      {
          get
          {
              return InLeftMargin || InRightMargin;
          }
      }
      public bool InYMargin
      {
          get
          {
              return InTopMargin || InBottomMargin;
          }
      }

        public bool InMargin
        {
            get
            {
                return InXMargin || InYMargin;
            }
        }
        public int XDimension
        {
            get
            {
                return _graph.XDimension;
            }
        }

        public int YDimension
        {
            get
            {
                return _graph.YDimension;
            }
        }
        public Point Position
        {
            get
            {
                return new Point(X, Y);
            }
        }

        /// <summary>
        /// By default any non-empty cell blocks, and FloydCreateShortestPaths drops edges that
        /// touch a blocked cell.
        /// </summary>
        public virtual bool IsBlocked
        {
            get
            {
                return !IsEmpty;
            }
        }

        public abstract bool IsEmpty { get;}

        /// <summary>
        /// The base version accepts every cell. IGraphicPoint.IsMatched forwards here after a cast,
        /// passing null when the point is not an ArrayGraphCell.
        /// </summary>
        public virtual bool IsMatched(ArrayGraphCell cell)
        {
            return true;
        }        

        /// <summary>
        /// Steps from this cell in one direction, passing over empty cells outside the margins. It
        /// stops at the grid edge, at the first occupied cell, or at the first margin cell, and
        /// returns only an occupied cell outside the margins. Scanning right from (1,3) over empty
        /// (2,3) and (3,3) to occupied (4,3) returns (4,3); if (4,3) were empty and in the right
        /// margin, the result would be null.
        /// </summary>
        public ArrayGraphCell GetNextValid(LineDirection direction)
        {
            ArrayGraphCell result = this;
            do
                result = (ArrayGraphCell)((result as IGraphicPoint).GetNeighbor(direction));
            while (result != null && (result.IsEmpty && !result.InMargin));

            if (result == null || result == this || result.IsEmpty || result.InMargin)
                return null;
            return result;

        }
         
        /// <summary>
        /// Returns false at the grid edge or at an unassigned slot, since the neighbour is null
        /// there.
        /// </summary>
        public bool IsNeighborEmpty(LineDirection direction)
        {
            ArrayGraphCell result = (ArrayGraphCell)((this as IGraphicPoint).GetNeighbor(direction));
            return result!=null && result.IsEmpty;
        }

        /// <summary>
        /// Adjacency is four-way only, so cells that share just a corner are not neighbours.
        /// </summary>
        public bool IsNeighborOf(ArrayGraphCell cell)
        {
           return (this as IGraphicPoint).IsNeighborOf(cell);
        }
        /// <summary>
        /// Resets the cursor but keeps _targetAreaIndex. The order is therefore the one from the
        /// last targeted call, or top, right, left, down if there was none.
        /// </summary>
        IGraphicPoint IGraphicPoint.GetFirstNeighbor()
        {
            _neighborCounter = 0;
            return GetNextNeighbor();
        }


        IGraphicPoint IGraphicPoint.GetFirstNeighbor(IGraphicPoint target)
        {
            return (this as IGraphicPoint).GetFirstNeighbor(target, false);
        }
        /// <summary>
        /// With oppositeDirection, the area is flipped through GetOpposite, so the neighbours
        /// facing away from the target come first.
        /// </summary>
        IGraphicPoint IGraphicPoint.GetFirstNeighbor(IGraphicPoint target,bool oppositeDirection)
        {
            _neighborCounter = 0;
            
            //---<<initialize _targetAreaIndex
            _targetAreaIndex = GetTargetAreaIndex(target);
            if (oppositeDirection)
                _targetAreaIndex = GetOpposite(_targetAreaIndex);
            //--->>

            return GetNextNeighbor();
        }

        bool IGraphicPoint.IsMatched(IGraphicPoint point)
        {
            return IsMatched(point as ArrayGraphCell);
        }

        IGraphicPoint IGraphicPoint.GetNextNeighbor()
        {
            return GetNextNeighbor();
        }
        /// <summary>
        /// Unlike GetNeighbor, this picks the side from the given direction rather than from the
        /// area order. Any other LineDirection, such as Unknown, yields null.
        /// </summary>
        IGraphicPoint IGraphicPoint.GetNeighbor(LineDirection direction)
        {

            IGraphicPoint result = null;
            switch (direction)
            {
                case LineDirection.Left :
                    result = _x > 0 ? _graph[_x - 1, _y] : null;
                    break;
                case LineDirection.Up:
                    result = _y > 0 ? _graph[_x, _y - 1] : null;
                    break;
                case LineDirection.Right:
                    result = _x < XDimension - 1 ? _graph[_x + 1, _y] : null;
                    break;
                case LineDirection.Down:
                    result = _y < YDimension - 1 ? _graph[_x,_y+1] : null;
                    break;
            }
            return result;
        }
        /// <summary>
        /// The horizontal difference wins, so a point up and to the right gives Right. The cell's
        /// own position gives Unknown.
        /// </summary>
        LineDirection IGraphicPoint.GetDirection(IGraphicPoint point)
        {
            LineDirection result = LineDirection.Unknown ;

            if (point.Position.X > X)
                result = LineDirection.Right;
            else if (point.Position.X < X)
                result = LineDirection.Left;
            else if (point.Position.Y < Y)
                result = LineDirection.Up ;
            else if (point.Position.Y > Y)
                result = LineDirection.Down;

            return result;
        }

        bool IGraphicPoint.IsNeighborOf(IGraphicPoint point)
        {
            
            // The points must be exactly one step apart on one axis and equal on the other.
            // Position holds doubles, so a fractional coordinate never matches.
            if(Math.Abs(point.Position.X - X)==1 && point.Position.Y == Y||
                Math.Abs(point.Position.Y - Y)==1 &&point.Position.X == X)
                    return true;
                return false;
            
        }

        bool IGraphicPoint.Blocked
        {
            // if the tile is empty, we are allow to move pass it going towards the center
            // to deciede if we are allow to move through those piece

            get { return IsBlocked; }
         }


        bool IGraphicPoint.Visited
        {
            get
            {
                return _visited;
            }
            set
            {
                _visited = value;
            }
        }

        Point IGraphicPoint.Position
        {
            get 
            { 
                return new Point(X,Y); 
            }
        }

        int IGraphicPoint.Index
        {
            get
            {
                return Index;
            }
        }
        #endregion

        /// <summary>
        /// Tries area-order slots until one yields a cell, so edge sides and null slots are
        /// skipped. Once all four slots are used it returns null, and it keeps returning null until
        /// GetFirstNeighbor resets the counter.
        /// </summary>
        private IGraphicPoint GetNextNeighbor()
        {
           
            IGraphicPoint result = null;

            while (result == null && _neighborCounter < 4)
            {
                result = GetNeighbor();
                _neighborCounter++;
            }
            return result;
        }

        private IGraphicPoint GetNeighbor()
        {
            IGraphicPoint result = null;
            // _neighborCounter must be below 4 here, which the loop condition in GetNextNeighbor
            // guarantees.
            switch (r_neighborIndexByArea[((int)_targetAreaIndex)][_neighborCounter])
            {
                case NeighborIndex.left:
                    result = _x > 0 ? _graph[_x - 1, _y] : null;
                    break;
                case NeighborIndex.top:
                    result = _y > 0 ? _graph[_x, _y - 1] : null;
                    break;
                case NeighborIndex.right:
                    result = _x < XDimension - 1 ? _graph[_x + 1, _y] : null;
                    break;
                case NeighborIndex.down:
                    result = _y < YDimension - 1 ? _graph[_x,_y+1] : null;
                    break;
            }
            return result;
        }

        /// <summary>
        /// The sign of dx and dy picks the quadrant, and the larger magnitude picks which half of
        /// it. When |dx| equals |dy|, the vertical-first area is chosen. From (2,2), target (5,3)
        /// gives dx 3 and dy 1, so the area is rigth_down and neighbours are tried right, down,
        /// top, left.
        /// </summary>
        private AreaIndex GetTargetAreaIndex(IGraphicPoint target)
        {
            AreaIndex targetAreaIndex;
            double xDistance, yDistance;

            xDistance = target.Position.X - X;
            yDistance = target.Position.Y - Y;

            if (xDistance > 0)
            {
                if(yDistance >0)
                    if (Math.Abs(xDistance) > Math.Abs(yDistance))
                        targetAreaIndex = AreaIndex.rigth_down;
                    else
                        targetAreaIndex = AreaIndex.down_right;
                else if(yDistance == 0)
                {
                    // For a target in the same row, the area leans up if the target sits in the
                    // upper half of the grid, otherwise down. With YDimension 10, row 4 leans up
                    // and row 5 leans down.
                    if (target.Position.Y < YDimension / 2)
                        targetAreaIndex = AreaIndex.right_up;
                    else
                    {
                        targetAreaIndex = AreaIndex.rigth_down;
                    }
                }
                else if (Math.Abs(xDistance) > Math.Abs(yDistance))
                    targetAreaIndex = AreaIndex.right_up;
                else 
                    targetAreaIndex = AreaIndex.up_right;
            }
            else if (xDistance == 0)
            {
                // For a target in the same column. A target at the cell itself has dx and dy both
                // 0 and lands in the upward branch below.
                if (yDistance > 0)
                {
                    // Leans toward the half of the grid that holds the target's column.
                    if (target.Position.X < XDimension / 2)
                        targetAreaIndex = AreaIndex.down_left;
                    else
                        targetAreaIndex = AreaIndex.down_right;
                }
                else
                {
                    if (target.Position.X < XDimension / 2)
                        targetAreaIndex = AreaIndex.up_left;
                    else
                        targetAreaIndex = AreaIndex.up_right;
                }
            }
            else
            {
                if (yDistance > 0)
                {
                    if(Math.Abs(xDistance) > Math.Abs(yDistance))
                        targetAreaIndex = AreaIndex.left_down;
                    else
                        targetAreaIndex = AreaIndex.down_left;
                }
                else if (yDistance == 0)
                {
                    if (target.Position.Y < YDimension / 2)
                        targetAreaIndex = AreaIndex.left_up;
                    else
                        targetAreaIndex = AreaIndex.left_down;
                }
                else if (Math.Abs(xDistance) > Math.Abs(yDistance))
                    targetAreaIndex = AreaIndex.left_up;
                else
                    targetAreaIndex = AreaIndex.up_left; 
            }

            return targetAreaIndex;
        }

        /// <summary>
        /// Reflects the area through the cell, keeping which axis leads, so right_up becomes
        /// left_down. Every defined area has a case, so maxCount comes back only for an
        /// out-of-range value.
        /// </summary>
        private AreaIndex GetOpposite(AreaIndex index)
        {
            AreaIndex result = AreaIndex.maxCount;
            switch (index)
            {
                case AreaIndex.up_right :
                    result = AreaIndex.down_left;
                    break;
                case AreaIndex.right_up:
                    result = AreaIndex.left_down;
                    break;
                case AreaIndex.rigth_down:
                    result = AreaIndex.left_up;
                    break;
                case AreaIndex.down_right:
                    result = AreaIndex.up_left;
                    break;
                case AreaIndex.down_left:
                    result = AreaIndex.up_right;
                    break;
                case AreaIndex.left_down:
                    result = AreaIndex.right_up;
                    break;
                case AreaIndex.left_up:
                    result = AreaIndex.rigth_down;
                    break;
                case AreaIndex.up_left:
                    result = AreaIndex.down_right;
                    break;
            }

            return result;
        }
    }
}
