using System;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.Serialization;

namespace BRADEZA.SolviMex.Extensions
{
    public static class EnumExtensions
    {
        /// <summary>
        /// The text of the member's [Description]; the member's name where it has none.
        /// </summary>
        public static string GetEnumDescription(this Enum value)
        {
            FieldInfo field = value.GetType().GetField(value.ToString());
            return field?.GetCustomAttribute<DescriptionAttribute>()?.Description ?? value.ToString();
        }

        /// <summary>
        /// The value of the member's [EnumMember]; null where it has none.
        /// </summary>
        public static string GetEnumMember(this Enum value)
        {
            FieldInfo field = value.GetType().GetField(value.ToString());
            return field?.GetCustomAttribute<EnumMemberAttribute>()?.Value;
        }

        /// <summary>
        /// The flags of <paramref name="value"/> with <paramref name="flag"/> set.
        /// </summary>
        public static T AddFlag<T>(this T value, T flag) where T : struct, Enum
        {
            return (T)Enum.ToObject(typeof(T), Convert.ToUInt64(value) | Convert.ToUInt64(flag));
        }

        /// <summary>
        /// The flags of <paramref name="value"/> with <paramref name="flag"/> cleared.
        /// </summary>
        public static T RemoveFlag<T>(this T value, T flag) where T : struct, Enum
        {
            return (T)Enum.ToObject(typeof(T), Convert.ToUInt64(value) & ~Convert.ToUInt64(flag));
        }
    }
}
