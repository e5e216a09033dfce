/*
 * Lists the members of an enum type through reflection, either as typed values, as boxed objects
 * or as their names. Counts are derived from those lists, and GetValue parses a name back into a
 * value. Every path rejects a type that is not an enum with an ArgumentException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Torrerio.WindowsPhone.Common
{
    public static class EnumHelper
    {
        public static T[] GetValues<T>()
        {
            Type enumType = typeof(T);

            // Can't use type constraints on value types, so have to do check like this
            if (enumType.IsEnum == false)
            {
                throw (new ArgumentException("Type '" + enumType.Name + "' is not an enum"));
            }

            List<T> tmp = new List<T>();

            // An enum's members are its literal (constant) public fields. The IsLiteral filter
            // leaves out the non-literal instance field that holds the underlying value.
            IEnumerable<FieldInfo> fields = enumType.GetFields().Where(field => (field.IsLiteral));
            foreach (FieldInfo field in fields)
            {
                // For a static field the instance argument is ignored, so passing the Type object
                // here has no effect.
                var v = field.GetValue(enumType);
                tmp.Add((T)v);
            }

            return (tmp.ToArray());
        }

        public static int GetCount<T>()
        {
            // A name that aliases another member's value is its own literal field, so it is
            // counted separately.
            return GetValues<T>().Count();
        }

        public static object[] GetValues(Type enumType)
        {
            if (enumType.IsEnum == false)
            {
                throw (new ArgumentException("Type '" + enumType.Name + "' is not an enum"));
            }

            List<object> tmp = new List<object>();

            IEnumerable<FieldInfo> fields = enumType.GetFields().Where(field => (field.IsLiteral));
            foreach (FieldInfo field in fields)
            {
                var v = field.GetValue(enumType);
                tmp.Add(v);
            }

            return (tmp.ToArray());
        }

        public static string[] GetNames(Type enumType)
        {
            object[] enums = GetValues(enumType);
            string[] names = new string[enums.Count()];

            for (int i = 0; i < enums.Length; i++)
            {
                // Each name comes from ToString on the boxed enum value, not from the field name.
                names[i] = enums[i].ToString();
            }

            return (names);
        }

        public static int GetCount(Type enumType)
        {
            return GetNames(enumType).Length;
        }

        /// <summary>
        /// The parse ignores case, so "red" and "Red" give the same member. A name that matches
        /// nothing throws.
        /// </summary>
        public static T GetValue<T>(this string name)
        {
            return (T)(Enum.Parse(typeof(T), name, true));
        }
    }
}
