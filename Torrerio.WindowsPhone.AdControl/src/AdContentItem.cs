using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace Torrerio.WindowsPhone.AdControl {
    /// <summary>
    /// represent each ad content item from web service.
    /// </summary>
    public class AdContentItem {
        /// <summary>
        /// ad client id
        /// </summary>
        public readonly string AdClientId;
        /// <summary>
        /// ad content id
        /// </summary>
        public readonly string AdContentId;
        /// <summary>
        /// construct ad content item with ad client id and ad content id.
        /// </summary>
        public AdContentItem(string adClientId, string adContentId) {
            AdClientId = adClientId;
            AdContentId = adContentId;
        }
        /// <summary>
        /// construct ad content item list from xml.
        /// </summary>
        /// <param name="xml">ad content xml</param>
        /// <returns>ad content item list from xml, or null when the reply is not xml</returns>
        public static List<AdContentItem> CreateFromXml(string xml) {
            // An empty result list is returned when the xml has no item elements; the caller
            // treats that as the end of the adverts and restarts paging from zero.
            List<AdContentItem> itemList = new List<AdContentItem>();

            // A reply that is not well-formed xml, such as an error page, gives null, which the
            // caller treats as a failed download.
            XElement root;
            try {
                root = XElement.Parse(xml);
            } catch (XmlException) {
                return null;
            }

            // Descendants finds item elements at any depth, not only direct children of the root,
            // in document order.
            var items = from item in root.Descendants("item")
                        select new {
                            // A missing attribute becomes an empty string rather than null, so
                            // later string formatting of the ids never meets a null.
                            adClientId = GetValueFromAttribute(item, "AdClientId", string.Empty),
                            adContentId = GetValueFromAttribute(item, "AdContentId", string.Empty)
                        };

            foreach (var item in items) {
                itemList.Add(new AdContentItem(item.adClientId, item.adContentId));
            }
            return itemList;
        }

        private static bool GetBooleanFromAttribute(XElement xElement, string attribute) {
            XAttribute attr = xElement.Attribute(attribute);
            bool value = false;
            if (attr != null) {
                // Matching is case-insensitive, so "TRUE", "True" and "1" all give true; any other
                // text, or a missing attribute, gives false.
                string boolString = attr.Value.ToLowerInvariant();
                value = (boolString == "true" || boolString == "1");
            }
            return value;
        }

        /// <summary>
        /// get attribute value from specified xelement with specified attribute name
        /// </summary>
        /// <param name="xElement">source xelement</param>
        /// <param name="attribute">source attribute</param>
        /// <returns>attribute value</returns>
        private static string GetValueFromAttribute(XElement xElement, string attribute) {
            // Passes null as the default, so a missing attribute gives null here, unlike the empty
            // string CreateFromXml asks for.
            return GetValueFromAttribute(xElement,attribute,null);
        }
        /// <summary>
        /// get attribute value from specified xelement with specified attribute name
        /// </summary>
        /// <param name="xElement">source xelement</param>
        /// <param name="attribute">source attribute</param>
        /// <param name="defaulValue">default value if attribute does not exist</param>
        /// <returns>attribute value or default value if attribute does not exist</returns>
        private static string GetValueFromAttribute(XElement xElement, string attribute, string defaulValue) {
            XAttribute attr = xElement.Attribute(attribute);
            if (attr != null) {
                return attr.Value;
            }
            return defaulValue;
        }
    }
}
