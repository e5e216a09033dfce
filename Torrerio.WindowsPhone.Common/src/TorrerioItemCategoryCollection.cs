using System;

namespace Torrerio.WindowsPhone.Common
{
    /// <summary>
    /// Base class for Torrerio's ItemCategoryCollection
    /// </summary>
    public abstract class TorrerioItemCategoryCollection : ItemCategoryCollection
    {
        /// <summary>
        /// Subclasses must override this to parse their XML. The base call throws.
        /// </summary>
        public virtual void ConsumeXml(string xml)
        {
            throw new NotSupportedException();
        }
    }
}
