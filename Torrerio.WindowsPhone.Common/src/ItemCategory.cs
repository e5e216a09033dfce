/*
 * A data-contract type that carries only a category name. The explicit contract names fix the
 * serialized element names, and the parameterless constructor leaves Name null.
 */
using System.Runtime.Serialization;

namespace Torrerio.WindowsPhone.Common
{
    [DataContract(Name = "ItemCategory")]
    public class ItemCategory
    {
        private string _name;
        public ItemCategory(string name)
        {
            _name = name;
        }
        public ItemCategory()
        {

        }

        [DataMember(Name = "Name")]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
    }
}
