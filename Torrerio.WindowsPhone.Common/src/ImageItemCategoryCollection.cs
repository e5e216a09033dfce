using System;

namespace Torrerio.WindowsPhone.Common
{

    public class ImageItemCategoryCollection : TorrerioItemCategoryCollection
    {
        public override void ConsumeXml(string xml)
        {
            // This type cannot parse XML, so it must not be used as the category type for
            // CategorizedTorrerioItemHelper.
            throw new NotSupportedException();
        }
    }
}
