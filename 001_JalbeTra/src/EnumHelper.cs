/*
 * Turns a text label back into an enum member by scanning the enum's public fields through
 * reflection.
 */
using System;
using System.Reflection;

namespace JalbeTra
{
    public static class EnumHelper
    {
        /// <summary>
        /// A member with a CustomDescription matches only its Name, and any other member matches
        /// its field name, both case-sensitively. For BillTypes, "Gas Naturale" returns Gas, but
        /// "Gas" throws because Gas has a description. Passing a non-enum T throws
        /// InvalidOperationException.
        /// </summary>
        public static T GetValueFromDescription<T>(string description)
        {
            Type type = typeof(T);
            if (!type.IsEnum) throw new InvalidOperationException();
            foreach (FieldInfo field in type.GetFields())
            {
                CustomDescriptionAttribute attribute = Attribute.GetCustomAttribute(field, typeof(CustomDescriptionAttribute)) as CustomDescriptionAttribute;
                if (attribute != null)
                {
                    if (attribute.Name == description)
                        return (T)field.GetValue(null);
                }
                else
                {
                    if (field.Name == description)
                        return (T)field.GetValue(null);
                }
            }
            // Reached when no field matches, including for null or empty text.
            throw new ArgumentException("Not found.", "description");
        }
    }
}
