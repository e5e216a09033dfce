/*
 * Serializable list of categorized items that also carries a category and a subcategory, both of
 * which the constructor sets to default categories. Items can be appended, prepended, swapped, or
 * removed with renumbering of the items after them.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.ObjectModel;

namespace Torrerio.WindowsPhone.Common
{
    [CollectionDataContract(Name = "CategorizedItemCollection", ItemName = "CategorizedItem")]
    [KnownType(typeof(CategorizedItem))]
    [KnownType(typeof(CategorizedImageItem))]
    public class CategorizedItemCollection : Collection<CategorizedItem>
    {
        public CategorizedItemCollection()
        {
            Category = new ItemCategory("Category");
            SubCategory = new ItemCategory("SubCategory");
        }

        [DataMember(Name = "Category")]
        public ItemCategory Category { get; set; }
        [DataMember(Name = "SubCategory")]
        public ItemCategory SubCategory { get; set; }


        public void AddItem(CategorizedItem item)
        {
            base.Add(item);
        }

        public void prepend(CategorizedItem item)
        {
            base.Insert(0,item);
        }

        /// <summary>
        /// After the removal, each later item gets its new position as its Index. Example: removing
        /// index 1 from four items renumbers the former items 2 and 3 to 1 and 2.
        /// </summary>
        public void RemoveItemAt(int index)
        {
            base.RemoveAt(index);

            for (int i = index; i < base.Count; i++)
            {
                base[i].Index = i;
            }
        }

        public void ExchangeItem(int from, int to)
        {
            CategorizedItem tmp = base[from];
            base[from] = base[to];
            base[to] = tmp;
        }
    }
}
