/*
 * Data contracts for items that belong to a category. The base class carries only an Index.
 * CategorizedImageItem adds the image URL, thumbnail URL, caption and reference URL, each
 * serialized under the name given in its DataMember. LocalFilename is derived from those fields
 * and marked IgnoreDataMember, so it is never serialized.
 */
using System.Runtime.Serialization;

namespace Torrerio.WindowsPhone.Common
{
    /// <summary>
    /// abtract base class for all the image item
    /// </summary>
    [DataContract(Name = "CategorizedItem")]
    public abstract class CategorizedItem
    {
        [DataMember(Name = "Index")]
        public int Index { get; set; }
    }

    [DataContract(Name = "CategorizedImageItem")]
    public class CategorizedImageItem : CategorizedItem
    {
        public CategorizedImageItem()
        { }

        public CategorizedImageItem(string url, string thumbUrl, string caption, string referenceUrl)
        {
            m_caption = caption;
            m_url = url;
            m_thumbUrl = thumbUrl;
            m_referenceUrl = referenceUrl;
        }

        private string m_url;
        [DataMember(Name = "Url")]
        public string Url
        {
            get { return m_url; }
            set { m_url = value; }
        }

        private string m_thumbUrl;
        [DataMember(Name = "ThumbUrl")]
        public string ThumbUrl
        {
            get { return m_thumbUrl; }
            set { m_thumbUrl = value; }
        }

        private string m_caption;
        [DataMember(Name = "Caption")]
        public string Caption
        {
            get { return m_caption; }
            set { m_caption = value; }
        }

        [IgnoreDataMember]
        public string LocalFilename
        {
            get
            {
                // The name starts with the URL's hash in hexadecimal, and the thumb and caption
                // hashes are then appended in decimal. For example, a URL hash of 255 and a thumb
                // hash of -3 give "FF-3". A null URL throws NullReferenceException; an empty thumb
                // or caption is simply skipped.
                string localFilename = m_url.GetHashCode().ToString("X");

                if (!string.IsNullOrEmpty(m_thumbUrl))
                {
                    localFilename += m_thumbUrl.GetHashCode();
                }

                if (!string.IsNullOrEmpty(m_caption))
                {
                    localFilename += m_caption.GetHashCode();
                }

                return localFilename;
            }
        }

        private string m_referenceUrl;
        [DataMember(Name = "ReferenceUrl")]
        public string ReferenceUrl
        {
            get { return m_referenceUrl; }
            set { m_referenceUrl = value; }
        }

    }
}
