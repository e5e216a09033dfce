/*
 * Opens the phone's email composer prefilled with a recipient, subject and body, or with a share
 * message for an app or a link. Send lets exceptions from the task reach the caller, while both
 * share methods catch any failure and show a generic error box instead.
 */
using System.Windows;
using Microsoft.Phone.Tasks;

namespace Torrerio.WindowsPhone.Phone
{
    public class MailHelper
    {
        public static void Send(string to, string body, string subject)
        {
            EmailComposeTask emailComposeTask = new EmailComposeTask();
            // A null or empty recipient leaves To unset, so the user picks one in the composer.
            if(!string.IsNullOrEmpty(to))
            {
                emailComposeTask.To = to;
            }
            emailComposeTask.Body = body;
            emailComposeTask.Subject = subject;

            emailComposeTask.Show();
        }

        public static void ShareApp(string deepLink, string appName)
        {
            try
            {
                EmailComposeTask emailComposeTask = new EmailComposeTask();
                emailComposeTask.Body = deepLink;
                // A null appName concatenates as empty, which leaves only the prefix as the
                // subject.
                emailComposeTask.Subject = "Checkout this app: " + appName;
                emailComposeTask.Show();
            }
            catch
            {
                MessageBox.Show("Opps, we can't complete the request. Please try later");
            }
        }

        public static void ShareLink(string link, string title)
        {
            try
            {
                EmailComposeTask emailComposeTask = new EmailComposeTask();
                emailComposeTask.Body = link;
                // A null or empty title gives a subject of just the prefix text.
                emailComposeTask.Subject = "Checkout this link: " + (string.IsNullOrEmpty(title) ? string.Empty : title);
                emailComposeTask.Show();
            }
            catch
            {
                MessageBox.Show("Opps, we can't complete the request. Please try later");
            }
        }
    }
}
