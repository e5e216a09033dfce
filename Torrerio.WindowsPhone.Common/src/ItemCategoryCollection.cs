/*
 * Serializable list of item categories, with each entry written under the item name ItemCategory.
 */
using System.Runtime.Serialization;
using System.Collections.ObjectModel;

namespace Torrerio.WindowsPhone.Common
{
    [CollectionDataContract(Name = "ItemSubCategoryCollection", ItemName = "ItemCategory")]
    [KnownType(typeof(ItemCategory))]
    public class ItemCategoryCollection : Collection<ItemCategory>
    {
        public ItemCategoryCollection() { }
    }
}
