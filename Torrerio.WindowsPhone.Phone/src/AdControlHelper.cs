/*
 * Adds one advertising control to a UI collection that the caller supplies, either always or only
 * when the marketplace license reports a trial. The trial flag is read on first use and then kept
 * for the life of the instance. The ad control is created once, and later calls leave it and its
 * settings as they are.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Advertising.Mobile.UI;
using Microsoft.Phone.Marketplace;

namespace Torrerio.WindowsPhone.Phone
{
    public class AdControlHelper  
    {
        private AdControl m_adControl;
        LicenseInformation m_licenseInformation;
        bool m_isTrial = false;

        /// <summary>
        /// The license is queried only on the first read. A non-null m_licenseInformation marks the
        /// check as done, so m_isTrial keeps that first answer from then on.
        /// </summary>
        private bool IsTrial
        {
            get
            {
                if(m_licenseInformation == null)
                {
                    m_licenseInformation = new LicenseInformation();
                    m_isTrial = m_licenseInformation.IsTrial();
                }
                return m_isTrial;
            }
        }

        /// <summary>
        /// Does nothing once a control exists, so a second call with another container, size or id
        /// does not move, resize or retarget the first ad.
        /// </summary>
        public void SetAdControl(string appId, string unitId, double height, double width, UIElementCollection container)
        {
            if (m_adControl == null)
            {
                m_adControl = new AdControl();
                m_adControl.ApplicationId = appId;
                m_adControl.AdUnitId = unitId;
                m_adControl.Visibility = Visibility.Visible;
                m_adControl.Width = width;
                m_adControl.Height = height;
                container.Add(m_adControl);
            }
        }

        public void SetAdControlForTrial(string appId, string unitId, double height, double width, UIElementCollection container)
        {
            if (IsTrial)
            {
                SetAdControl(appId, unitId, height, width, container);
            }
        }
    }
}
