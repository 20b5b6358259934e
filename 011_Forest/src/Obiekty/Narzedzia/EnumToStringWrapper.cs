/*
 * Gives enum values display names: a field may carry EnumNameAttribute with its own text, and
 * otherwise the value's ToString() is used. EnumToStringWrapper maps values to names and names
 * back to values by rebuilding the map through reflection on each call. EnumConverter plugs those
 * lookups into TypeConverter, so a property grid offers a closed drop-down of the values, shows
 * their names and turns the chosen text back into a value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.ComponentModel;

namespace Forest.Obiekty.Narzedzia
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
    public class EnumNameAttribute : Attribute
    {
        private readonly string name;

        public string Name
        {
            get { return name; }
        }

        public EnumNameAttribute(string name)
        {
            this.name = name;
        }
    }

    public static class EnumToStringWrapper<T>
    {
        /// <summary>
        /// Rebuilds the map by reflection on every call; nothing is cached. Of the fields that share
        /// a numeric value the first declared gives the name (the later ones are other names of it).
        /// </summary>
        private static Dictionary<T, string> ZwrocNazwy()
        {
            Dictionary<T, string> nazwy = new Dictionary<T, string>();
            FieldInfo[] pola;

            // With these flags an enum type's fields are exactly its members; the instance field
            // that stores the value is left out.
            pola = typeof(T).GetFields(BindingFlags.Static | BindingFlags.DeclaredOnly | BindingFlags.Public);

            foreach (FieldInfo fi in pola)
            {
                T wartoscWEnum = (T)Enum.Parse(typeof(T), fi.Name);
                object[] attrs = fi.GetCustomAttributes(typeof(EnumNameAttribute), false);
                // Aliases parse to the value they share. Without the attribute, ToString() of a
                // value with several names may return any of them, so the stored name need not be
                // this field's own.
                string nazwa = null;
                if (attrs.Length > 0)
                    nazwa = ((EnumNameAttribute)attrs[0]).Name;
                else
                    nazwa = wartoscWEnum.ToString();

                if (!nazwy.ContainsKey(wartoscWEnum))
                    nazwy[wartoscWEnum] = nazwa;
            }
            return nazwy;
        }

		/// <summary>
		/// Tłumaczy T na string.
		/// </summary>
        public static string ZwrocNazwe(T element)
        {
            // Only this lookup checks that T is an enum; ZwrocWartosc and the map builder do not
            // check it.
            if (!typeof(T).IsEnum)
            {
                throw new ArgumentException("element");
            }

            // A value not declared in the enum, such as one cast from an unused integer, is
            // missing from the map, and the indexer throws KeyNotFoundException.
            return EnumToStringWrapper<T>.ZwrocNazwy()[element];
        }

		/// <summary>
		/// Wyszukiwanie wartości T-ów po nazwie jaką się ta wartość ma w EnumToStringWrapper.
		/// </summary>
        public static T ZwrocWartosc(string nazwa)
        {
            foreach (KeyValuePair<T, string> kp in EnumToStringWrapper<T>.ZwrocNazwy())
            {
                if (kp.Value == nazwa)
                    return kp.Key;
            }

            // An unknown or null name yields default(T), the value with numeric code 0, which
            // looks the same as a real match on that value.
            return default(T);
        }
    }

    public class EnumConverter<T> : TypeConverter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            // ConvertTo handles conversion to string, which the base already reports as supported.
            return (destinationType == typeof(T) || base.CanConvertTo(context, destinationType));
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is T)
            {
                return EnumToStringWrapper<T>.ZwrocNazwe((T)value);
            }
            else
            {
                return base.ConvertTo(context, culture, value, destinationType);
            }
        }

        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            if (value is string)
            {
                // Text that matches no name raises no error; it becomes default(T).
                return EnumToStringWrapper<T>.ZwrocWartosc((string)value);
            }
            else
            {
                return base.ConvertFrom(context, culture, value);
            }
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return (sourceType == typeof(string) || base.CanConvertFrom(context, sourceType));
        }

        /// <summary>
        /// Enum.GetValues returns the values in numeric order.
        /// </summary>
        public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // A value named twice (a kind under another name) is offered once.
            return new TypeConverter.StandardValuesCollection(Enum.GetValues(typeof(T)).Cast<object>().Distinct().ToArray());
        }
    }
}
