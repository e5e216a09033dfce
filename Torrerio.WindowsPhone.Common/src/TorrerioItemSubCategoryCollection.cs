/*
 * Abstract subcategory list whose ConsumeXml throws NotSupportedException unless a subclass
 * overrides it.
 */
using System;

namespace Torrerio.WindowsPhone.Common
{
    public abstract class TorrerioItemSubCategoryCollection : ItemSubCategoryCollection
    {
        public virtual void ConsumeXml(string xml)
        {
            throw new NotSupportedException();
        }
    }
}
