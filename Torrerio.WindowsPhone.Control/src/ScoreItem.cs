/*
 * Holds one game score together with the app, device and user it belongs to, all kept as strings
 * and fixed at construction. CreateFromXml and ToXml convert between arrays of these records and
 * an XML list. In that list each record is an "item" element with one attribute per field, and the
 * same attribute-name constants are used in both directions, so ToXml output can be read back by
 * CreateFromXml.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Torrerio.WindowsPhone.Common;
using System.Xml;

namespace Torrerio.WindowsPhone.Control
{
    public class ScoreItem
    {
        /// <summary>
        /// Stored exactly as passed, with no checks; there are only getters, so an instance never
        /// changes after construction.
        /// </summary>
        private string m_id;
        private string m_appId;
        private string m_appName;
        private string m_appVersion;
        private string m_deviceId;
        private string m_userName;
        private string m_gameLevel;
        private string m_gameScore;

        public ScoreItem(string id, string appId, string appName, string appVersion, string deviceId, string userName, string gameLevel, string gameScore)
        {
            m_id = id;
            m_appId = appId;
            m_appName = appName;
            m_appVersion = appVersion;
            m_deviceId = deviceId;
            m_userName = userName;
            m_gameLevel = gameLevel;
            m_gameScore = gameScore;
        }

        #region propeties
        public string ID
        {
            get { return m_id; }
        }

        public string AppId
        {
            get { return m_appId; }
        }

        public string AppName
        {
            get { return m_appName; }
        }

        public string AppVersion
        {
            get { return m_appVersion; }
        }

        public string DeviceId
        {
            get { return m_deviceId; }
        }

        public string UserName
        {
            get { return m_userName; }
        }

        public string GameLevel
        {
            get { return m_gameLevel; }
        }

        public string GameScore
        {
            get { return m_gameScore; }
        }
        #endregion

        #region Xml 
        /// <summary>
        /// XML names are case-sensitive, so the lowercase "id" and the PascalCase names must match
        /// the incoming XML exactly.
        /// </summary>
        private const string c_itemNameInXml = "item";
        private const string c_itemIdInXml = "id";
        private const string c_itemAppIdNameInXml = "AppId";
        private const string c_itemAppNameNameInXml = "AppName";
        private const string c_itemAppVersionNameInXml = "AppVersion";
        private const string c_itemDeviceIdNameInXml = "DeviceId";
        private const string c_itemUserNameInXml = "UserName";
        private const string c_itemGameLevelNameInXml = "GameLevel";
        private const string c_itemGameScoreNameInXml = "GameScore";

        /// <summary>
        /// XElement.Parse throws XmlException on malformed input. Item elements are found at any
        /// depth below the root, and a document with none yields an empty array.
        /// </summary>
        public static ScoreItem[] CreateFromXml(string xml)
        {
            XElement feedXml = XElement.Parse(xml);
            var items =
                from item in feedXml.Descendants(c_itemNameInXml)
                select new
                {
                    Id = XmlHelper.GetValueFromAttribute(item, c_itemIdInXml),
                    appId = XmlHelper.GetValueFromAttribute(item, c_itemAppIdNameInXml),
                    appName = XmlHelper.GetValueFromAttribute(item, c_itemAppNameNameInXml),
                    appVersion = XmlHelper.GetValueFromAttribute(item, c_itemAppVersionNameInXml),
                    deviceId = XmlHelper.GetValueFromAttribute(item, c_itemDeviceIdNameInXml),
                    userName = XmlHelper.GetValueFromAttribute(item, c_itemUserNameInXml),
                    gameLevel = XmlHelper.GetValueFromAttribute(item, c_itemGameLevelNameInXml),
                    gameScore = XmlHelper.GetValueFromAttribute(item, c_itemGameScoreNameInXml)
                };

            // The query is deferred, so Count() runs it once and the foreach runs it again,
            // reading every attribute twice.
            ScoreItem[] scoreItemList = new ScoreItem[items.Count()];
            int i = 0;
            foreach (var item in items)
            {
                scoreItemList[i] = new ScoreItem(item.Id, item.appId, item.appName, item.appVersion, item.deviceId
                    , item.userName, item.gameLevel, item.gameScore);
                i++;
            }

            return scoreItemList;
        }


        /// <summary>
        /// Writes a root "items" element whose "count" attribute is the collection size, with one
        /// "item" child per record in enumeration order. For two records this gives items count="2"
        /// with two self-closing item elements. A null collection throws at itemList.Count.
        /// </summary>
        public static string ToXml(ICollection<ScoreItem> itemList)
        {
            StringBuilder feedXml = new StringBuilder();

            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.Encoding = new UnicodeEncoding();
            // Leaving out the XML declaration returns just the element markup, the same shape
            // CreateFromXml parses.
            settings.OmitXmlDeclaration = true;
            using (XmlWriter writer = XmlWriter.Create(feedXml, settings))
            {
                writer.WriteStartDocument();
                writer.WriteStartElement("items");
                writer.WriteAttributeString("count", itemList.Count.ToString());

                foreach (ScoreItem item in itemList)
                {
                    writer.WriteStartElement(c_itemNameInXml);
                    writer.WriteAttributeString(c_itemIdInXml, item.ID);
                    writer.WriteAttributeString(c_itemAppIdNameInXml, item.AppId);
                    writer.WriteAttributeString(c_itemAppNameNameInXml, item.AppName);
                    writer.WriteAttributeString(c_itemAppVersionNameInXml, (item.AppVersion));
                    writer.WriteAttributeString(c_itemDeviceIdNameInXml, item.DeviceId);
                    writer.WriteAttributeString(c_itemUserNameInXml, item.UserName);
                    writer.WriteAttributeString(c_itemGameLevelNameInXml, item.GameLevel);
                    writer.WriteAttributeString(c_itemGameScoreNameInXml, item.GameScore);
                    writer.WriteEndElement();
                }

                writer.WriteEndDocument();

                writer.Flush();
                writer.Close();
            }

            return feedXml.ToString();
        }
        #endregion
    }
}
