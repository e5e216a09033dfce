using System;

namespace Torrerio.WindowsPhone.AdControl {
    /// <summary>
    /// the arguments uses when ad content posted
    /// </summary>
    public class AdContentPostedArgs : EventArgs {
        /// <summary>
        /// total ad posted since AdControl start
        /// </summary>
        public UInt64 AdPostedCount;
        /// <summary>
        /// construct ad content posted arguments
        /// </summary>
        /// <param name="count">total ad posted count</param>
        public AdContentPostedArgs(UInt64 count) {
            // The control passes the count after incrementing it, so the first advert shown
            // reports one.
            AdPostedCount = count;
        }
    }
}
