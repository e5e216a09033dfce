/*
 * Launches marketplace detail and search pages for applications through two task objects that each
 * instance keeps and reuses across calls. GotoMarketPlace shows the detail page, optionally for a
 * given content identifier; ShowProducts shows search results for given terms or a fixed default
 * term.
 */
using Microsoft.Phone.Controls;
using Microsoft.Phone.Tasks;
using Torrerio.WindowsPhone.Common;

namespace Torrerio.WindowsPhone.Phone
{
    public class MarketplaceHelper
    {
        private MarketplaceDetailTask m_marketDetail;

        public MarketplaceDetailTask MarketDetail
        {
            get
            {
                if (m_marketDetail == null)
                {
                    m_marketDetail = new MarketplaceDetailTask();
                    m_marketDetail.ContentType = MarketplaceContentType.Applications;
                }
                return m_marketDetail;
            }
        }

        /// <summary>
        /// Because this field is set at construction, MarketSearch returns it through the non-null
        /// path, which does not assign ContentType.
        /// </summary>
        MarketplaceSearchTask m_marketplaceLauncher = new MarketplaceSearchTask();

        public MarketplaceSearchTask MarketSearch
        {
            get
            {
                if (m_marketplaceLauncher == null)
                {
                    m_marketplaceLauncher = new MarketplaceSearchTask();
                    m_marketplaceLauncher.ContentType = MarketplaceContentType.Applications;
                }
                return m_marketplaceLauncher;
            }
        }

        /// <summary>
        /// The task object is reused, so after GotoMarketPlace(string) has run, this overload shows
        /// the detail page for the last identifier given, not the current app.
        /// </summary>
        public void GotoMarketPlace()
        {
            MarketDetail.Show();
        }

        public void GotoMarketPlace(string contentIdentifier)
        {
            MarketDetail.ContentIdentifier = contentIdentifier;
            MarketDetail.Show();
        }

        public void ShowProducts()
        {
            ShowProducts("publisher.example");
        }

        /// <summary>
        /// The same search task is reused, so each call replaces the previous search terms before
        /// showing.
        /// </summary>
        public void ShowProducts(string searchString)
        {
            MarketSearch.SearchTerms = searchString;
            MarketSearch.Show();
        }
    }
}
