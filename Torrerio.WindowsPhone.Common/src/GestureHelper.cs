using System;
using System.Windows;
using System.Windows.Input;

namespace Torrerio.WindowsPhone.Common
{
    /// <summary>
    /// Movement direction
    /// </summary>
    public enum GestureDirection
    {   
        /// <summary>
        /// None direction.
        /// </summary>
        None = 0,
        /// <summary>
        /// Direction from down to up.
        /// </summary>
        Up,
        /// <summary>
        /// Direction from up to down.
        /// </summary>
        Down,
        /// <summary>
        /// Direction from right to left.
        /// </summary>
        Left,
        /// <summary>
        /// Direction from left to right.
        /// </summary>
        Right,
    }
    /// <summary>
    /// This Helper assist you to detecting common gestures. To use simply, attaching its public fields to manipulation data
    /// is a good starting point.
    /// </summary>
    public class GestureHelper
    {
        #region Constant fields
        /// <summary>
        /// Low flick velocity.
        /// </summary>
        public const int FlickVelocityShort = 150;
        /// <summary>
        /// Normal flick velocity.
        /// </summary>
        public const int FlickVelocity = 200;
        /// <summary>
        /// High flick velocity.
        /// </summary>
        public const int FlickVelocityLong = 300;
        #endregion

        #region Private fields
        /// <summary>
        /// A movement must exceed 12 pixels on either axis before it counts as a drag.
        /// </summary>
        private static readonly Size s_deadZoneInPixels = new Size(12, 12);
        /// <summary>
        /// 2,000,000 ticks at 100 ns each is 0.2 seconds between taps for a double tap.
        /// </summary>
        private static readonly TimeSpan s_doubleTapThreshold = new TimeSpan(2000000);
        private DateTime? m_previousTapTime = null;
        #endregion

        #region Public properties
        
        /// <summary>
        /// Dead zone region to judge if begin dragging.
        /// </summary>
        public Size DragThresholdZone { get; set; }
        /// <summary>
        /// Threshold minial velocity to judge if current touch is a flick.
        /// </summary>
        public int FlickVelocityThreshold { get; set; }
        #endregion

        #region Constructor
        /// <summary>
        /// Default constructor.
        /// </summary>
        public GestureHelper()
        {
            DragThresholdZone = s_deadZoneInPixels;
            FlickVelocityThreshold = GestureHelper.FlickVelocity;
        }
        #endregion

        #region IsFlick
        /// <summary>
        /// Indicate whether the manipulation is desired as flick or not.
        /// </summary>
        /// <param name="finalLinearVelocity">Manipulation velocities.</param>
        /// <returns>True if the velocity is larger than threshold.</returns>
        public bool IsFlick(ManipulationVelocities finalLinearVelocity)
        {
            // A flick needs only one axis over the threshold. The check is strict, so with the
            // default of 200, a velocity of exactly 200 is not a flick.
            return ((Math.Abs(finalLinearVelocity.LinearVelocity.X) > FlickVelocityThreshold) ||
                    (Math.Abs(finalLinearVelocity.LinearVelocity.Y) > FlickVelocityThreshold));
        }
        #endregion

        #region Drag
        /// <summary>
        /// Indicate whether the manipulation is desired as drag or not.
        /// </summary>
        /// <param name="cumulativeTranslation">Manipulation translation.</param>
        /// <returns>True if the manipulation is dragging.</returns>
        public bool IsDragging(ManipulationDelta cumulativeTranslation)
        {
            // The comparison is strict, so a translation of exactly 12 pixels is still inside the
            // dead zone.
            return ((Math.Abs(cumulativeTranslation.Translation.X) > DragThresholdZone.Width) ||
                    (Math.Abs(cumulativeTranslation.Translation.Y) > DragThresholdZone.Height));
        }
        #endregion

        #region Tap
        /// <summary>
        /// Indicate whether the manipulation is desired as tap or not.
        /// </summary>
        /// <param name="delta">Manipulation manipulation data.</param>
        /// <returns>True if the manipulation is tap.</returns>
        public bool IsTapped(ManipulationDelta delta)
        {
            // Any nonzero translation, however small, rules out a tap. The drag dead zone is not
            // applied here.
            return ((delta.Translation.X == 0) && (delta.Translation.Y == 0));
        }

        /// <summary>
        /// Indicate whether the manipulation is desired as double tap or not.
        /// </summary>
        /// <param name="delta">Manipulation manipulation data.</param>
        /// <returns>True if the manipulation is double tap.</returns>
        public bool IsDoubleTap(ManipulationDelta delta)
        {
            // This method keeps state across calls, so it must be called once per tap on the same
            // instance.
            bool isDoubleTap = false;
            if (IsTapped(delta))
            {
                if (m_previousTapTime == null)
                {
                    // The first tap only starts the timer and returns false.
                    m_previousTapTime = DateTime.Now;
                }
                else
                {
                    TimeSpan timeSpan = DateTime.Now - m_previousTapTime.Value;
                    if (timeSpan > s_doubleTapThreshold)
                    {
                        // A tap that comes too late becomes the new first tap instead of resetting
                        // to none.
                        m_previousTapTime = DateTime.Now;
                    }
                    else
                    {
                        // The state is cleared after a double tap, so a third quick tap starts a
                        // new pair instead of counting as another double.
                        m_previousTapTime = null;
                        isDoubleTap = true;
                    }
                }
            }
            else
            {
                // Any movement breaks a pending double tap.
                m_previousTapTime = null;
            }

            return isDoubleTap;
        }
        #endregion

        #region Move
        /// <summary>
        /// Indicate whether the manipulation is desired as moving up or not.
        /// </summary>
        /// <param name="delta">Manipulation data.</param>
        /// <returns>True if the manipulation is dragging to up direction.</returns>
        public bool IsMovingUp(ManipulationDelta delta)
        {
            return (delta.Translation.Y < 0);
        }

        /// <summary>
        /// Indicate whether the manipulation is desired as moving down or not.
        /// </summary>
        /// <param name="delta">Manipulation data.</param>
        /// <returns>True if the manipulation is dragging to down direction.</returns>
        public bool IsMovingDown(ManipulationDelta delta)
        {
            return (delta.Translation.Y > 0);
        }

        /// <summary>
        /// Indicate whether the manipulation is desired as moving left or not.
        /// </summary>
        /// <param name="delta">Manipulation data.</param>
        /// <returns>True if the manipulation is dragging to left direction.</returns>
        public bool IsMovingLeft(ManipulationDelta delta)
        {
            return (delta.Translation.X < 0);
        }

        /// <summary>
        /// Indicate whether the manipulation is desired as moving right or not.
        /// </summary>
        /// <param name="delta">Manipulation data.</param>
        /// <returns>True if the manipulation is dragging to right direction.</returns>
        public bool IsMovingRight(ManipulationDelta delta)
        {
            return (delta.Translation.X > 0);
        }

        /// <summary>
        /// Get the major moving direction of current manipulation delta.
        /// </summary>
        /// <param name="delta">Manipulation data.</param>
        /// <returns>Moving direction.</returns>
        public GestureDirection GetMovingDirection(ManipulationDelta delta)
        {
            GestureDirection direction = GestureDirection.None;
            // When there is no translation, the result stays None.
            if (delta.Translation.X != 0 || delta.Translation.Y != 0)
            {
                // 2D => 1D vertical or horizontal
                // pick up the largest component
                if (Math.Abs(delta.Translation.Y) > Math.Abs(delta.Translation.X))
                {
                    direction = delta.Translation.Y > 0 ?
                         GestureDirection.Down :
                         GestureDirection.Up;
                }
                else
                {
                    direction = delta.Translation.X > 0 ?
                         GestureDirection.Right :
                         GestureDirection.Left;
                }
            }


            return direction;
        }
        /// <summary>
        /// Indicate whether the manipulation is desired as moving or not.
        /// </summary>
        /// <param name="delta">Manipulation data.</param>
        /// <returns>True if the manipulation has moved in any direction.</returns>
        public bool IsMoved(ManipulationDelta delta)
        {
            return (delta.Translation.X != 0 || delta.Translation.Y != 0);
        }
        #endregion

        #region Scale
        /// <summary>
        /// Indicate whether the manipulation is desired as scaling or not.
        /// </summary>
        /// <param name="delta">Manipulation data.</param>
        /// <returns>True if the manipulation is scaling.</returns>
        public bool IsScaling(ManipulationDelta delta)
        {
            // A scale of (1, 1) means no change. Any other pair counts as scaling unless both
            // parts are 0.
            if((delta.Scale.X == 1 && delta.Scale.Y == 1))
            {
                return false;
            }
            else
            {
                return (delta.Scale.X != 0) || (delta.Scale.Y != 0);
            }
        }
        #endregion
    }
}
