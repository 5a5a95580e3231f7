/*
 * Reads the enum attributes in the direction opposite to EnumHelper, going from a value to its
 * CustomDescription label.
 */
using System;
using System.Linq;
using System.Reflection;

namespace JalbeTra
{
    public static class Extensions
    {
        public static T GetAttributeOfType<T>(this Enum enumVal) where T : System.Attribute
        {
            var type = enumVal.GetType();
            TypeInfo ti = type.GetTypeInfo();

            // The member is found by the value's ToString() name. A value with no member, such as
            // (BillTypes)0, prints as a number, so First throws InvalidOperationException.
            MemberInfo memInfo = ti.DeclaredMembers.First(x => x.Name == enumVal.ToString());

            return memInfo.GetCustomAttribute<T>();
        }

        public static string GetEnumDescription(this Enum enumVal)
        {
            CustomDescriptionAttribute attr = enumVal.GetAttributeOfType<CustomDescriptionAttribute>();
            // Members without a CustomDescription yield an empty string, not null.
            return attr != null ? attr.Name : string.Empty;
        }
    }
}
