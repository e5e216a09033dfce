/*
 * Category list that adds a serialized Category member. Its items and serialization otherwise
 * follow the inherited category collection.
 */
using System.Runtime.Serialization;

namespace Torrerio.WindowsPhone.Common
{
    [KnownType(typeof(ItemCategory))]
    [CollectionDataContract(Name = "ItemSubCategoryCollection", ItemName = "ItemCategory")]
    public class ItemSubCategoryCollection : ItemCategoryCollection
    {
        public ItemSubCategoryCollection() { }

        [DataMember(Name = "Category")]
        public ItemCategory Category { get; set; }
    }
}
