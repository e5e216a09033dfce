/*
 * Fills the collection from an XML reply. Every "image" element at any depth becomes a
 * CategorizedImageItem built from its url, thumb, caption and reference attributes, which are read
 * through XmlHelper.
 */
using System.Linq;
using System.Xml.Linq;

namespace Torrerio.WindowsPhone.Common
{
    public class ImageItemCollection : TorrerioItemCollection
    {
        private const string c_itemNameInXml = "image";
        private const string c_itemUrlNameInXml = "url";
        private const string c_itemThumbUrlNameInXml = "thumb";
        private const string c_itemReferencelNameInXml = "reference";
        private const string c_itemCaptionNameInXml = "caption";

        public override void ConsumeXml(string xml)
        {
            // Malformed XML throws XmlException here. Inside CategorizedTorrerioItemHelper, that
            // exception becomes the query's reported error.
            var doc = XElement.Parse(xml);
            var images = doc.Descendants(c_itemNameInXml).Select(
                (XElement image) =>
                {
                    return new
                    {
                        imageReference = XmlHelper.GetValueFromAttribute(image, c_itemReferencelNameInXml),
                        imageThumb = XmlHelper.GetValueFromAttribute(image, c_itemThumbUrlNameInXml),
                        imageURL = XmlHelper.GetValueFromAttribute(image, c_itemUrlNameInXml),
                        imageCaption = XmlHelper.GetValueFromAttribute(image, c_itemCaptionNameInXml),
                    };
                }
                );

            // The Select above is lazy and runs only during this loop. Items are appended, and
            // nothing here clears earlier contents.
            foreach (var image in images)
            {
                Add(new CategorizedImageItem(image.imageURL, image.imageThumb, image.imageCaption, image.imageReference));
            }
        }

    }
}
