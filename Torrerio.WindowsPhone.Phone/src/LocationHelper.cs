/*
 * Declares an empty class with only a default constructor.
 */
namespace Torrerio.WindowsPhone.Phone
{
    public class LocationHelper
    {
        public LocationHelper()
        {
        }
    }
}
