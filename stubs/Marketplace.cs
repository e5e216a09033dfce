// Stand-in for the phone's Marketplace licence (Microsoft.Phone.Marketplace): the app is not
// bought here, so IsTrial() answers true. Only a test's own call may change that.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Torrerio.Tests")]

namespace Microsoft.Phone.Marketplace
{
    public sealed class LicenseInformation
    {
        internal static bool Bought { get; set; }

        public bool IsTrial()
        {
            return !Bought;
        }
    }
}
