namespace Torrerio.WindowsPhone.Common
{
    public class ObjectHelper
    {
        public static void Swap<T>(ref T o1, ref T o2)
        {
            T temp = o2;
            o2 = o1;
            o1 = temp;
        }

        /// <summary>
        /// test whether a object's string form is null or empty
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public static bool ToStringIsEmpty(object o)
        {
            // This covers both a null object and one whose ToString returns an empty string or
            // null.
            return o == null || string.IsNullOrEmpty(o.ToString());
        }

        public static string ToStringSafe(object o)
        {
            if (o != null)
            {
                return o.ToString();
            }

            return null;
        }
    }
}
