/*
 * Base for asynchronous category and item queries. Subclasses override the query methods, which
 * throw NotImplementedException here. They report results by calling the protected notify methods,
 * each of which raises the matching completed event with this helper as sender. Listeners receive
 * results only through these events.
 */
using System;

namespace Torrerio.WindowsPhone.Common
{
    public abstract class CategorizedItemHelper
    {
        public event AsyncCallback<ItemCategoryCollection> QueryCategoriesCompleted;
        public event AsyncCallback<ItemCategoryCollection> QuerySubCategoriesCompleted;
        public event AsyncCallback<CategorizedItemCollection> QueryItemsCompleted;


        //Overridable Methods

        public virtual void QueryCategoriesAsync()
        {
            throw new NotImplementedException();
        }

        public virtual void QuerySubCategoriesAsync(ItemCategory category)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// How start, number and relative are interpreted is left to each override.
        /// </summary>
        public virtual void QueryItemsAsync(
            ItemCategory category,
            ItemCategory subCategory,
            int start,
            int number,
            bool relative)
        {
            throw new NotImplementedException();
        }

        protected void NotifyQueryCategoriesCompleted(AsyncResult<ItemCategoryCollection> categoryCollection)
        {
            // Each notify method does nothing when no handler is subscribed.
            if (QueryCategoriesCompleted != null)
            {
                QueryCategoriesCompleted(this, categoryCollection);
            }
        }

        protected void NotifyQuerySubCategoriesCompleted(AsyncResult<ItemCategoryCollection> subCategoryCollection)
        {
            if (QuerySubCategoriesCompleted != null)
            {
                QuerySubCategoriesCompleted(this, subCategoryCollection);
            }
        }

        protected void NotifyQueryItemsCompleted(AsyncResult<CategorizedItemCollection> itemCollection)
        {
            if (QueryItemsCompleted != null)
            {
                QueryItemsCompleted(this, itemCollection);
            }
        }
    }
}
