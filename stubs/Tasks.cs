// Stand-in for the phone's launchers (Microsoft.Phone.Tasks): Show() prints what the phone would
// open (the marketplace page or search, or the mail composer).
using System;

namespace Microsoft.Phone.Tasks
{
    public enum MarketplaceContentType
    {
        Applications
    }

    public sealed class MarketplaceDetailTask
    {
        public string ContentIdentifier { get; set; }
        public MarketplaceContentType ContentType { get; set; }

        /// <summary>
        /// Prints a console line where the phone would open the marketplace page; a null identifier
        /// is printed as "this app".
        /// </summary>
        public void Show()
        {
            Console.WriteLine("[marketplace] details of {0} ({1})", ContentIdentifier ?? "this app", ContentType);
        }
    }

    public sealed class MarketplaceSearchTask
    {
        public string SearchTerms { get; set; }
        public MarketplaceContentType ContentType { get; set; }

        public void Show()
        {
            Console.WriteLine("[marketplace] search \"{0}\" ({1})", SearchTerms, ContentType);
        }
    }

    public sealed class EmailComposeTask
    {
        public string To { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }

        public void Show()
        {
            Console.WriteLine("[mail] to: {0} subject: {1} body: {2}", To, Subject, Body);
        }
    }
}
