/*
 * Decides whether the app runs as a trial and whether that trial has run out, and sends the user
 * toward the marketplace. Trial state comes from the marketplace license unless a value has been
 * assigned to IsTrial. Expiry is handed to a LicenseHelper built from the app id and a time or
 * count limit, and it is asked only while in trial. Check shows an expiry message and opens the
 * detail page. CheckForTrial and PopBuyDialog offer an OK/Cancel purchase prompt and, on OK, open
 * the detail page or a marketplace search.
 */
using System;
using System.Windows;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Marketplace;
using Microsoft.Phone.Tasks;
using Torrerio.WindowsPhone.Common;

namespace Torrerio.WindowsPhone.Phone
{
    public class LicenseChecker
    {
        LicenseInformation m_licenseInformation;
        MarketplaceHelper m_marketplaceHelper;
        LicenseHelper m_LicenseHelper;

        /// <summary>
        /// All setup happens here. The public overloads pass -1 as the count or TimeSpan.Zero as
        /// the time when none is given, and LicenseHelper decides how those values are read.
        /// </summary>
        private LicenseChecker(string appId, TimeSpan timeAllowed, int allowedCount)
  	    {
            m_LicenseHelper = new LicenseHelper(appId, timeAllowed, allowedCount);
            m_licenseInformation = new LicenseInformation();
            m_marketplaceHelper = new MarketplaceHelper();
            _isTrial = null;
        }

        public LicenseChecker(string appId, TimeSpan timeAllowed) : this(appId, timeAllowed, -1){ }
        public LicenseChecker(string appId, int allowedCount) : this(appId, TimeSpan.Zero, allowedCount) { }
        public LicenseChecker(string appId) : this(appId, -1) { }
        /// <summary>
        /// The parameterless form hands a null app id on to LicenseHelper.
        /// </summary>
        public LicenseChecker() : this(null) { }

        /// <summary>
        /// it will always false when IsTrial = false;
        /// </summary>
        public bool IsExpired
        {
            // Returns false at once outside trial, so LicenseHelper is never consulted for a full
            // license or for an IsTrial override set to false.
            get
            {
                if(!IsTrial)
                {
                    return false;
                }
                return m_LicenseHelper.IsExpired;
            }
        }
        
        private bool? _isTrial = null;
        /// <summary>
        /// returns the manually set value if there is one, otherwise the marketplace license state
        /// </summary>
        public bool IsTrial
        {
            // With no override set, the license is queried on every read and not cached.
            get { 
                if(!_isTrial.HasValue)
                    return m_licenseInformation.IsTrial();
                return _isTrial.Value;
            }
            set { _isTrial = value; }
        }

        /// <summary>
        /// OK is the only button, so the marketplace detail page opens after the message is
        /// dismissed, whatever the user does.
        /// </summary>
        public void Check()
        {
            if (IsExpired)
            {
                MessageBox.Show("Please purchase the full version to support us to improve the product continuously.", "Oops, trial has expired.", MessageBoxButton.OK);
                m_marketplaceHelper.GotoMarketPlace();
            }
        }

        /// <summary>
        /// Returns Cancel without showing anything when not in trial and bAlwaysShow is false, so a
        /// caller cannot tell that case from a user pressing Cancel.
        /// </summary>
        public MessageBoxResult CheckForTrial(string productName, bool bAlwaysShow)
        {
            MessageBoxResult result = MessageBoxResult.Cancel;
            if (IsTrial || bAlwaysShow)
            {
                result = PopBuyDialog(productName);
            }
            return result;
        }

        /// <summary>
        /// A null or empty productName opens the detail page. Any other value is used as search
        /// terms, for example "MyApp" runs a marketplace search for MyApp.
        /// </summary>
        public MessageBoxResult PopBuyDialog(string productName)
        {
            MessageBoxResult result = MessageBox.Show("Buy a full version to support us to improve the product continuously !", "We need your support", MessageBoxButton.OKCancel);
            if (result == MessageBoxResult.OK)
            {
                if (string.IsNullOrEmpty(productName))
                {
                    m_marketplaceHelper.GotoMarketPlace();
                }
                else
                {
                    m_marketplaceHelper.ShowProducts(productName);
                }
            }
            return result;
        }
    }
}
