/*
 * Serializes objects to XML text and reads typed values from XElement attributes, falling back to
 * a default when an attribute is absent or unusable.
 */
namespace Torrerio.WindowsPhone.Common
{
    using System;
    using System.IO;
    using System.Xml.Linq;
    using System.Xml.Serialization;

    public static class XmlHelper
    {
        #region function for general xml persist
        public static string ToXml(object obj)
        {
            // Uses the object's runtime type, so derived types serialize with their own members; a
            // null obj throws NullReferenceException at GetType.
            var serializer = new XmlSerializer(obj.GetType());
            using (var writer = new StringWriter())
            {
                serializer.Serialize(writer, obj);
                return writer.ToString();
            }
        }
        #endregion

        #region xml functions
        public static string GetValueFromAttribute(XElement xElement, string attribute)
        {
            return GetValueFromAttribute(xElement, attribute, null);
        }

        public static string GetValueFromAttribute(XElement xElement, string attribute, string defaulValue)
        {
            XAttribute xAttribute = xElement.Attribute(attribute);

            return (xAttribute == null) ? defaulValue : xAttribute.Value;
        }

        public static bool GetBooleanFromAttribute(XElement xElement, string attribute)
        {
            XAttribute xAttribute = xElement.Attribute(attribute);
            bool value = false;
            if (xAttribute != null)
            {
                var tempV = xAttribute.Value.ToLowerInvariant();
                // "TRUE" and "1" give true; any other text, or a missing attribute, gives false.
                value = tempV == "true" || tempV == "1";
            }

            return value;
        }

        public static DateTime GetDateFromAttribute(XElement xElement, string attribute)
        {
            XAttribute xAttribute = xElement.Attribute(attribute);
            DateTime value = DateTime.MinValue;
            if (xAttribute != null)
            {
                // On a parse failure TryParse sets value to DateTime.MinValue, so a missing
                // attribute and unparsable text both return MinValue.
                DateTime.TryParse(xAttribute.Value, out value);
            }

            return value;
        }
        #endregion
    }
}
