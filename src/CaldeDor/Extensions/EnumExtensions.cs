/*
 * Adds reflection-based helpers to enum values: a flag test, reading a display name or a GUID from
 * an attribute on the member's field, and the reverse lookup from a GUID to the member that
 * carries it. The attribute readers find the field by the name Enum.GetName returns, so they work
 * only for values equal to a declared member. The GUID lookups come in pairs, where the Get form
 * wraps the Try form and throws when nothing matches.
 */
using System;
using System.Reflection;
using CaldeDor.Attributes;

namespace CaldeDor.Extensions
{
    public static class EnumExtensions
    {
        /// <summary>
        /// Determines whether one or more bit fields are set in the current instance.
        /// </summary>
        /// <remarks>
        /// PCL 4.0 does not include Enum.HasFlag.
        /// </remarks>
        public static bool HasFlag(this Enum variable, Enum value)
        {
            Ensure.Argument.NotNull(value, nameof(value));

            // A null receiver is reported as having no flags set instead of causing an exception.
            if (variable == null)
                return false;

            if (value.GetType() != variable.GetType())
            {
                throw new ArgumentException(string.Format(
                    "Enumeration type mismatch.  The flag is of type '{0}', was expecting '{1}'.",
                    value.GetType(), variable.GetType()));
            }

            var num = Convert.ToUInt64(value);
            // Both values are widened to ulong so that any underlying type compares the same way.
            // Example: variable 5 (binary 101) with value 4 gives 5 & 4 = 4, which is true. Value
            // 6 gives 4, which is not 6, so the result is false. A zero flag always returns true.
            return (Convert.ToUInt64(variable) & num) == num;
        }

        public static string GetDisplayName(this Enum value)
        {
            var type = value.GetType();
            // Enum.GetName returns null for a value that has no member of its own, such as a
            // combination of flags. GetField then throws ArgumentNullException.
            var info = type.GetField(Enum.GetName(type, value));

            object[] customAttributes = info.GetCustomAttributes(typeof(DisplayNameAttribute), inherit: false);
            // Only the first DisplayNameAttribute is used. Without one, the member's own name is
            // returned.
            return customAttributes.Length == 0 ? value.ToString() : ((DisplayNameAttribute)customAttributes[0]).Name;
        }

        /// <summary>
        /// Get Guid of Enum if exists, otherwise Exception will be thrown
        /// </summary>
        /// <param name="value">enum</param>
        public static Guid GetEnumGuid(this Enum value)
        {
            var guid = value.TryGetEnumGuid();
            // Guid.Empty also means "not found", so a member tagged with the empty GUID is treated
            // as having none.
            if (guid == Guid.Empty)
                throw new ArgumentException("Enum " + value + " has no EnumGuid defined!");
            return guid;
        }

        /// <summary>
        /// Get Guid of Enum if exists, otherwise Guid.Empty will be returned
        /// </summary>
        /// <param name="value">enum</param>
        public static Guid TryGetEnumGuid(this Enum value)
        {
            var type = value.GetType();
            var info = type.GetField(Enum.GetName(type, value));

            object[] customAttributes = info.GetCustomAttributes(typeof(GuidAttribute), inherit: false);
            return customAttributes.Length == 0 ? Guid.Empty : ((GuidAttribute)customAttributes[0]).Guid;
        }

        /// <summary>
        /// Try To get Enum by dafined Guid
        /// </summary>
        public static bool TryGetEnumByGuid<TEnum>(this Guid value, out TEnum result) where TEnum : struct
        {
            result = default(TEnum);
            var type = typeof(TEnum);
            // When the struct is not an enum, the method returns false with result left at its
            // default instead of throwing.
            if (!type.IsEnum)
                return false;

            // Members are scanned in Enum.GetValues order and the first match wins. If two members
            // carry the same GUID, only the earlier one is ever returned.
            foreach (var e in Enum.GetValues(type))
            {
                var guid = (e as Enum).TryGetEnumGuid();
                // Empty GUIDs are skipped, so a lookup of Guid.Empty always fails even though
                // untagged members report it.
                if (guid == Guid.Empty || guid != value)
                    continue;
                result = (TEnum)e;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Try To get Enum by dafined Guid, if it doesn't exist, Exception will be thrown
        /// </summary>
        public static TEnum GetEnumByGuid<TEnum>(this Guid value) where TEnum : struct
        {
            if (TryGetEnumByGuid<TEnum>(value, out var e)) 
                return e;
            throw new ArgumentException($"Enum {typeof(TEnum).Name} has no element with Guid '{value}' defined!");
        }
    }
}
