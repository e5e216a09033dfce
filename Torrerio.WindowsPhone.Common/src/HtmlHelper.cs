/*
 * Returns null for null or empty HTML; otherwise it returns what StringHelper.PickupSubString2
 * finds between "<title>" and "</title>".
 */
namespace Torrerio.WindowsPhone.Common
{
    public static class HtmlHelper
    {
        public static string RetrieveTitleFromHtml(string html)
        {
            if (string.IsNullOrEmpty(html))
            {
                return null;
            }
             return StringHelper.PickupSubString2(html, "<title>",  "</title>");
        }
    }
}
