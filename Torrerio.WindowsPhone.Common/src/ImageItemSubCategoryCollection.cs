/*
 * Fills the collection from an XML reply. Each "ImageSubTag" element at any depth becomes an
 * ItemCategory named by its "name" attribute.
 */
using System;
using System.Linq;
using System.Xml.Linq;

namespace Torrerio.WindowsPhone.Common
{
    public class ImageItemSubCategoryCollection : TorrerioItemSubCategoryCollection
    {
        private const string c_itemSubTagNameInXml = "ImageSubTag";
        private const string c_itemSubTagAttributeNameInXml = "name";

        public override void ConsumeXml(string xml)
        {
            var doc = XElement.Parse(xml);
            var subCategories = doc.Descendants(c_itemSubTagNameInXml).Select(
                (XElement subCatogery) =>
                {
                    // An element with no "name" attribute makes Attribute return null and throws
                    // NullReferenceException. Because the query is lazy, subcategories added
                    // before that element stay in the collection.
                    return new { subCatogeryName = subCatogery.Attribute(c_itemSubTagAttributeNameInXml).Value };
                }
                );

            foreach (var subCategory in subCategories)
            {
                Add(new ItemCategory(subCategory.subCatogeryName));
            }
        }
    }
}
