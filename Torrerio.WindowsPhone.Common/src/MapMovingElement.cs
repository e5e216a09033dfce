/*
 * Moves a map element either cell by cell or, when FloatingInMap is set, smoothly in pixels; each
 * heartbeat action runs MoveOneStep. In floating mode each step turns the time since the last step
 * into a pixel offset in the moving direction. That offset is capped at half a cell and stops at
 * the current cell's centre. Moving past a centre goes on only if the neighbouring cell that way
 * is not blocked. Direction changes are accepted only toward an open neighbour, and they snap the
 * element back to its cell centre.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media.Animation;
using System.Linq;
using Torrerio.ManagedCommon.Algorithm;
using System.Windows.Controls;
using System.Collections;

namespace Torrerio.WindowsPhone.Common
{
    public abstract class MapMovingElement : MapDynamicElement
    {
        /// <summary>
        /// The element starts facing Left with zero speed, so floating movement covers no distance
        /// until SetMovingSpeed is called. MinValue marks that no step has run yet.
        /// </summary>
        public MapMovingElement(FrameworkElement content) : base(content)
        {
            _movingDirection = LineDirection.Left;
            _lastMoveTime = DateTime.MinValue;
            _verticalMovingSpeed = _horizontalMovingSpeed = 0;
            _speedRatio = 1;
        }

        public LineDirection MovingDirection
        {
            get { return _movingDirection; }
        }

        #region Virtual Functions
        /// <summary>
        /// 获取从GameElement当前位置到目标位置的路径
        /// </summary>
        /// <param name="target">目标位置</param>
        /// <returns></returns>
        public IEnumerable<IGraphicPoint> GetMovingPath(Point target)
        {
            // The path starts at the current container cell; the target Point indexes the map's
            // cells.
            return (new GraphPathFinder()).GetPathsForTwoPoints(_container as IGraphicPoint, _map[target] as IGraphicPoint, false);
        }

        /// <summary>
        /// 获取从GameElement当前位置到目标位置方向上的Pacman(Cell)
        /// </summary>
        /// <param name="target">目标位置</param>
        /// <returns></returns>
        public IGraphicPoint GetMovingPacmanNeighborPoint(Point target)
        {
            return GraphPathFinder.GetMovingPacmanNeighborPoint(_container, _map[target]);
        }

        /// <summary>
        /// 获取从GameElement当前位置到目标位置方向上的移动向量
        /// </summary>
        /// <param name="target">目标位置</param>
        /// <returns></returns>
        public LineDirection GetPacmanMovingDirection(Point target)
        {
            return GraphPathFinder.GetMovingPacmanDirection(_container, _map[target]);
        }

        /// <summary>
        /// 判断GameElement是否可能被移动到目标位置
        /// </summary>
        /// <param name="value">目标位置</param>
        /// <returns></returns>
        public virtual bool CanMoveTo(Point value)
        {
            // A path counts as reachable only when it has at least two points, so a path of one
            // point is refused.
            var path = GetMovingPath(value);
            return path != null && path.Count() >= 2;
        }

        /// <summary>
        /// 把GameElement移动到指定的位置
        /// </summary>
        /// <param name="value">目标位置</param>
        /// <returns></returns>
        public virtual void MoveTo(Point value)
        {
            // Floating elements are sent to the target cell's centre pixel. Other elements are
            // moved by cell, and the container is then reset to the target cell.
            if (FloatingInMap)
            {
                Point target = _map[value].CenterPixelInMap;
                MoveTo(target.X, target.Y);
            }
            else
            {
                _map.MoveElementTo(this,value);
                _container = _map[value] as ArrayMapPanelElementCellFrame;
            }
        }

        public virtual void MoveTo(double xCenterPixel, double yCenterPixel)
        {
            _map.MoveElementTo(this,xCenterPixel, yCenterPixel);
            // The container is recomputed from the new centre pixel after each move, so it always
            // follows the cell the map reports for that point.
            Point cellPosition = _map.MapPixelPositionToCell(xCenterPixel, yCenterPixel);
            _container = _map[cellPosition] as ArrayMapPanelElementCellFrame;
        }

        public virtual bool CanMoveTo(LineDirection direction)
        {
            bool retValue = false;

            if (direction != LineDirection.Unknown)
            {
                // Only the neighbour's Blocked flag is checked. LineDirection.Unknown is always
                // refused.
                IGraphicPoint destPt = (_container as IGraphicPoint).GetNeighbor(direction);

                retValue = destPt != null && destPt.Blocked == false;
            }

            return retValue;
        }

        /// <summary>
        /// Returns true whenever the direction is open, even if it is unchanged. A real change
        /// first snaps the element to its cell centre, so turns start from a centre. A blocked
        /// direction is refused and the old direction is kept.
        /// </summary>
        public virtual bool TryToSetMovingDirection(LineDirection direction)
        {
            bool retValue = false;

            if (CanMoveTo(direction))
            {
                if (_movingDirection != direction)
                {
                    _movingDirection = direction;
                    var center = Container.CenterPixelInMap;
                    MoveTo(center.X, center.Y);
                }

                retValue = true;
            }

            return retValue;
        }

        /// <summary>
        /// The first call only starts the clock. In floating mode, a step that would pass the
        /// centre toward a blocked or missing neighbour is skipped without updating the time, so
        /// the element rests exactly on the centre. The next step then measures a longer duration,
        /// still capped at half a cell. Cell mode moves one whole cell per call and does not call
        /// CanMoveTo here.
        /// </summary>
        public virtual void MoveOneStep()
        {
            if (_lastMoveTime == DateTime.MinValue)
            {
                _lastMoveTime = DateTime.Now;
                return;
            }

            if (FloatingInMap)
            {
                Point nextPixelPoint;
                bool passCenter;

                GetPixelPointForNextMove(out nextPixelPoint, out passCenter);

                if (passCenter && !CanMoveTo(MovingDirection))
                {
                    return;
                }

                MoveTo(nextPixelPoint.X, nextPixelPoint.Y);

                _lastMoveTime = DateTime.Now;
            }
            else
            {
                // GetNeighborPosition gives grid coordinates, which MoveTo(Point) uses as a cell
                // index.
                MoveTo(_container.GetNeighborPosition(MovingDirection));
            }
        }

        /// <summary>
        /// 设置移动速度
        /// </summary>
        /// <param name="cellsPerSec">移动速度：移动速度为这些个数的单元格每秒</param>
        public void SetMovingSpeed(double cellsPerSec)
        {
            // Stores the speed in pixels per millisecond, based on the current container's cell
            // size, so a container must already be set. Example: 2 cells per second with
            // 40-pixel-wide cells gives 2*40/1000 = 0.08 px/ms. A 250 ms gap between steps then
            // moves 20 px, exactly the half-cell cap.
            _horizontalMovingSpeed = cellsPerSec * _container.Size.Width / 1000;
            _verticalMovingSpeed = cellsPerSec * _container.Size.Height / 1000;
        }

        /// <summary>
        /// The ratio multiplies both speeds each time a step is computed. A ratio of 1 leaves them
        /// unchanged, and the result is still capped at half a cell.
        /// </summary>
        public void SetMovingSpeedRatio(double ratio)
        {
            _speedRatio = ratio;
        }
        #endregion
        #region Implement Abstract Functions

        public override void ActionForHeartBeat()
        {
            MoveOneStep();
        }
        #endregion

        #region Private Functions
        /// <summary>
        /// Computes where the content's centre goes next. The offset is elapsed time times speed
        /// times ratio, capped at half a cell, applied only on the axis of motion and signed by
        /// direction. A centre before the container's centre that would pass it is clamped to it.
        /// nextMovePassCenter is then true only if the element started at or beyond the centre.
        /// Comparisons truncate to whole pixels. Example: a centre at x 95 moving Right by 10
        /// toward centre 100 clamps to 100 and reports false.
        /// </summary>
        private void GetPixelPointForNextMove(out Point nextPixelPoint, out bool nextMovePassCenter)
        {
            bool isHorizon = _movingDirection.IsHorizonDirection();

            TimeSpan duration = DateTime.Now - _lastMoveTime;

            double dx = isHorizon ? Math.Min(_container.Size.Width / 2, _horizontalMovingSpeed * _speedRatio * duration.TotalMilliseconds) : 0;
            double dy = isHorizon ? 0 : Math.Min(_container.Size.Height / 2, _verticalMovingSpeed * _speedRatio * duration.TotalMilliseconds);

            dx = _movingDirection == LineDirection.Left ? dx * -1 : dx;
            dy = _movingDirection == LineDirection.Up ? dy * -1 : dy;

            nextMovePassCenter = false;

            // The current centre is the element's canvas Left/Top plus half its Width/Height.
            FrameworkElement ctrl = _content;

            var left = (double)ctrl.GetValue(Canvas.LeftProperty);
            var top = (double)ctrl.GetValue(Canvas.TopProperty);

            var movingPixelStartPointLeft = left + ctrl.Width / 2;
            var movingPixelStartPointTop = top + ctrl.Height / 2;

            var newPixelPointLeft = movingPixelStartPointLeft + dx;
            var newPixelPointTop = movingPixelStartPointTop + dy;


            switch (_movingDirection)
            {
                case LineDirection.Down:
                    if ((int)movingPixelStartPointTop < (int)_container.CenterPixelInMap.Y)
                    {
                        if ((int)newPixelPointTop > (int)_container.CenterPixelInMap.Y)
                        {
                            newPixelPointTop = _container.CenterPixelInMap.Y;
                        }
                    }
                    nextMovePassCenter = ((int)newPixelPointTop > (int)_container.CenterPixelInMap.Y);
                    break;
                case LineDirection.Up:
                    if ((int)movingPixelStartPointTop > (int)_container.CenterPixelInMap.Y)
                    {
                        if ((int)newPixelPointTop < (int)_container.CenterPixelInMap.Y)
                        {
                            newPixelPointTop = _container.CenterPixelInMap.Y;
                        }
                    }
                    nextMovePassCenter = ((int)newPixelPointTop < (int)_container.CenterPixelInMap.Y);
                    break;
                case LineDirection.Left:
                    if ((int)movingPixelStartPointLeft > (int)_container.CenterPixelInMap.X)
                    {
                        if ((int)newPixelPointLeft < (int)_container.CenterPixelInMap.X)
                        {
                            newPixelPointLeft = _container.CenterPixelInMap.X;
                        }
                    }
                    nextMovePassCenter = ((int)newPixelPointLeft < (int)_container.CenterPixelInMap.X);
                    break;
                case LineDirection.Right:

                    if ((int)movingPixelStartPointLeft < (int)_container.CenterPixelInMap.X)
                    {
                        if ((int)newPixelPointLeft > (int)_container.CenterPixelInMap.X)
                        {
                            newPixelPointLeft = _container.CenterPixelInMap.X;
                        }
                    }
                    nextMovePassCenter = ((int)newPixelPointLeft > (int)_container.CenterPixelInMap.X);
                    break;
                default:
                    break;
            }

            nextPixelPoint = new Point(newPixelPointLeft, newPixelPointTop);
        }

        #endregion

        #region Private Members

        private LineDirection _movingDirection;
        /// <summary>
        /// Speeds are in pixels per millisecond, set by SetMovingSpeed.
        /// </summary>
        private double _horizontalMovingSpeed;
        private double _verticalMovingSpeed;
        /// <summary>
        /// Time of the last completed floating step, or MinValue before the first MoveOneStep call.
        /// </summary>
        private DateTime _lastMoveTime;
        private double _speedRatio;
        #endregion

    }
}
