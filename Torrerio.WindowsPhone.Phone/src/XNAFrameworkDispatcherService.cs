/*
 * Pumps the XNA framework dispatcher from a UI-thread timer so that XNA audio and media can run
 * inside a Silverlight phone app. Registered as an application service, its timer starts and stops
 * with the service's lifetime.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using Microsoft.Xna.Framework;

namespace Torrerio.WindowsPhone.Phone
{
    public class XNAFrameworkDispatcherService : IApplicationService
    {
        private DispatcherTimer frameworkDispatcherTimer;
        
        public XNAFrameworkDispatcherService()
        {
            frameworkDispatcherTimer = new DispatcherTimer();
            // 333333 ticks of 100 ns is about 33.3 ms, roughly 30 updates per second.
            frameworkDispatcherTimer.Interval = TimeSpan.FromTicks(333333);
            frameworkDispatcherTimer.Tick += frameworkDispatcherTimer_Tick;
            // One update runs at construction, before the timer is started by StartService.
            FrameworkDispatcher.Update();
        }
        
        void frameworkDispatcherTimer_Tick(object sender, EventArgs e)
        {
            FrameworkDispatcher.Update();
        }
        
        void IApplicationService.StartService(ApplicationServiceContext context)
        {
            frameworkDispatcherTimer.Start();
        }
        
        void IApplicationService.StopService()
        {
            frameworkDispatcherTimer.Stop();
        }
    }
}
