/*
 * Runs the three category queries against an HTTP image server. Each query URL is the base URL
 * followed by its query string. Each query method starts its own WebClient download, and its
 * completion handler parses the reply with a new CT, ST or IT through ConsumeXml. The handler
 * wraps the parsed collection or the failure in an AsyncResult and passes it to the matching
 * Notify method of the base class. The category or subcategory object rides along as the
 * download's user token, so the handler can attach it to the parsed result.
 */
using System;
using System.Linq;
using System.Net;


namespace Torrerio.WindowsPhone.Common
{
    /// <summary>
    /// looking from http so imageServerURL prefix should be "http:"
    /// </summary>
    public class CategorizedTorrerioItemHelper<CT, ST, IT> : CategorizedItemHelper
        where CT : TorrerioItemCategoryCollection, new()    // to store tags
        where ST : TorrerioItemSubCategoryCollection, new() // to store subtags
        where IT : TorrerioItemCollection, new()            // to store items
    {
        public CategorizedTorrerioItemHelper(string baseUrl)
        {
            // The base URL is concatenated with no separator, so it must already end where a query
            // parameter can follow; for example, a base ending in "?" yields "...?query=tags".
            r_imageHttpServerUrl = baseUrl;
            r_imageHttpServerCatogoryQueryUrl      = r_imageHttpServerUrl + "query=tags";
            r_imageHttpServerSubCatogoryQueryUrlFormat= r_imageHttpServerUrl + "query=subTags&tag={0}";
            r_imageHttpServerCountQueryUrlFormat   = r_imageHttpServerUrl + "count=query&tag={0}&subTag={1}";
            // The placeholders are {0} category name, {1} subcategory name, {2} start, {3} number
            // and {4} relative. The bool is formatted as "True" or "False".
            r_imageHttpServerItemQueryUrlFormat    = r_imageHttpServerUrl + "tag={0}&subTag={1}&start={2}&number={3}&relative={4}";
        }

        private readonly string r_imageHttpServerUrl;
        private readonly string r_imageHttpServerCatogoryQueryUrl;
        private readonly string r_imageHttpServerSubCatogoryQueryUrlFormat;
        private readonly string r_imageHttpServerCountQueryUrlFormat;
        private readonly string r_imageHttpServerItemQueryUrlFormat;

        #region Catogory Query
        override public void QueryCategoriesAsync()
        {
            // there is no need to support stopping current querying, with the nature of WebClients
            WebClient webClient = new WebClient();
            webClient.DownloadStringCompleted += new DownloadStringCompletedEventHandler(QueryCategoriesAsync_DownloadStringCompleted);
            webClient.DownloadStringAsync(new Uri(r_imageHttpServerCatogoryQueryUrl, UriKind.Absolute));
        }

        private void QueryCategoriesAsync_DownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
        {
            var queryResult = new AsyncResult<ItemCategoryCollection>();
            // e.Result may be read only when there was no error and no cancellation, so the parse
            // runs only on this branch.
            if (e.Error == null && !e.Cancelled)
            {
                var categories = new CT();
                // A reply that can't be parsed is reported as the query's error, so the
                // completion notification is always raised.
                try
                {
                    categories.ConsumeXml(e.Result);
                    queryResult.Result   = categories;
                    queryResult.HasError = false;
                }
                catch (Exception ex)
                {
                    queryResult.Error = ex;
                }
            }
            else
            {
                // Both the error and the cancellation flag are passed on, so listeners can tell a
                // failed query from a cancelled one.
                queryResult.Error     = e.Error;
                queryResult.Cancelled = e.Cancelled;
            }
            NotifyQueryCategoriesCompleted(queryResult);
        }
        #endregion

        #region SubCatogory Query
        override public void QuerySubCategoriesAsync(ItemCategory category)
        {
            WebClient webClient = new WebClient();
            webClient.DownloadStringCompleted += new DownloadStringCompletedEventHandler(QuerySubCategoriesAsync_DownloadStringCompleted);
            // The name is escaped so spaces or "&" in it can't break the query string. A null
            // category throws here, before any download starts.
            webClient.DownloadStringAsync(new Uri(String.Format(r_imageHttpServerSubCatogoryQueryUrlFormat,Uri.EscapeDataString(category.Name)), UriKind.Absolute), category); // pass tag via userToken
        }

        private void QuerySubCategoriesAsync_DownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
        {
            var queryResult = new AsyncResult<ItemCategoryCollection>();
            if (e.Error == null && !e.Cancelled)
            {
                var subCategories    = new ST();
                try
                {
                    subCategories.ConsumeXml(e.Result);
                    // The user token is the category passed to QuerySubCategoriesAsync. If the
                    // token isn't an ItemCategory, Category becomes null.
                    subCategories.Category = e.UserState as ItemCategory;
                    queryResult.Result   = subCategories;
                    queryResult.HasError = false;
                }
                catch (Exception ex)
                {
                    queryResult.Error = ex;
                }
            }
            else
            {
                queryResult.Error = e.Error;
                queryResult.Cancelled = e.Cancelled;
            }
            NotifyQuerySubCategoriesCompleted(queryResult);
        }

        #endregion

        #region Item Query
        override public void QueryItemsAsync(ItemCategory category, ItemCategory subCategory, int start, int number, bool relative)
        {
            WebClient webClient = new WebClient();
            webClient.DownloadStringCompleted += new DownloadStringCompletedEventHandler(QueryItemsAsync_DownloadStringCompleted);
            // The subcategory travels as the user token. Only its Name and the category's Name go
            // into the URL, escaped.
            webClient.DownloadStringAsync(new Uri(String.Format(r_imageHttpServerItemQueryUrlFormat, Uri.EscapeDataString(category.Name), Uri.EscapeDataString(subCategory.Name), start, number, relative), UriKind.Absolute), subCategory);// pass subtag via userToken
        }

        private void QueryItemsAsync_DownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
        {
            var queryResult = new AsyncResult<CategorizedItemCollection>();
            if (e.Error == null && !e.Cancelled)
            {
                var items       = new IT();
                try
                {
                    items.ConsumeXml(e.Result);
                    // The user token is the subCategory argument of QueryItemsAsync, and it is
                    // attached so listeners know which subcategory the items belong to.
                    items.SubCategory = e.UserState as ItemCategory;
                    queryResult.Result   = items;
                    queryResult.HasError = false;
                }
                catch (Exception ex)
                {
                    queryResult.Error = ex;
                }
            }
            else
            {
                queryResult.Error     = e.Error;
                queryResult.Cancelled = e.Cancelled;
            }
            NotifyQueryItemsCompleted(queryResult);
        }
        #endregion
    }
}
