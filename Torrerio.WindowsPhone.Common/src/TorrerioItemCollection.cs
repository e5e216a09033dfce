using System;


namespace Torrerio.WindowsPhone.Common
{
    /// <summary>
    /// Base class for Torrerio's CategorizedItemCollection
    /// </summary>
    public abstract class TorrerioItemCollection : CategorizedItemCollection
    {
        /// <summary>
        /// Subclasses must override this. The base call throws.
        /// </summary>
        public virtual void ConsumeXml(string xml)
        {
            throw new NotSupportedException();
        }
    }
}
