using Torrerio.WindowsPhone.Common;

namespace Torrerio.WindowsPhone.Common
{
    public enum GestureDirection
    {
        /// <summary>
        /// None means no direction was recognised for the gesture.
        /// </summary>
        None,Up,Down,Left,Right   
    }
}
