// Stand-in for the Boo runtime (Boo.Lang / Boo.Lang.Runtime), which UnityScript-compiled code
// calls and which is not available outside Unity: only the RuntimeServices members the game calls
// (op_Addition, Coerce, EqualityOperator), with Boo's semantics.
using System;
using System.Globalization;
using System.Reflection;

namespace Boo.Lang
{
    // Only here so that the game's "using Boo.Lang;" resolves. Deliberately no public types:
    // Boo.Lang's real List, Hash, Builtins... would clash with names the game uses.
    internal static class BooLangNamespace
    {
    }
}

namespace Boo.Lang.Runtime
{
    /// <summary>Helpers the Boo/UnityScript compiler emits calls to for dynamic operations.</summary>
    public static class RuntimeServices
    {
        /// <summary>String concatenation; a null operand counts as the empty string.</summary>
        public static string op_Addition(string lhs, string rhs)
        {
            return string.Concat(lhs, rhs);
        }

        /// <summary>String + any value: the value's ToString() is appended (null appends nothing).</summary>
        public static string op_Addition(string lhs, object rhs)
        {
            return string.Concat(lhs, rhs);
        }

        /// <summary>Any value + string: the value's ToString() is prepended (null prepends nothing).</summary>
        public static string op_Addition(object lhs, string rhs)
        {
            return string.Concat(lhs, rhs);
        }

        /// <summary>
        /// Converts <paramref name="value"/> for a cast to <paramref name="toType"/>: null stays null,
        /// a value already of the type is returned as is, a UnityScript Array becomes a built-in
        /// array when an array type is asked for, then user-defined conversion operators, then
        /// numeric/enum conversions. When nothing applies the value is returned unchanged, so the
        /// caller's own cast reports the InvalidCastException, as in Boo.
        /// </summary>
        public static object Coerce(object value, Type toType)
        {
            if (value == null || toType == null)
                return value;
            if (toType.IsInstanceOfType(value))
                return value;

            UnityScript.Lang.Array usArray = value as UnityScript.Lang.Array;
            if (usArray != null && toType.IsArray && toType.GetArrayRank() == 1)
                return usArray.ToBuiltin(toType.GetElementType());

            Type fromType = value.GetType();
            MethodInfo conversion = FindConversionOperator(fromType, toType);
            if (conversion != null)
                return conversion.Invoke(null, new object[] { value });

            Type target = Nullable.GetUnderlyingType(toType) ?? toType;
            try
            {
                if (target.IsEnum)
                {
                    if (value is string)
                        return Enum.Parse(target, (string)value, true);
                    if (IsNumeric(Type.GetTypeCode(fromType)) || fromType.IsEnum)
                        return Enum.ToObject(target, Convert.ChangeType(value, Enum.GetUnderlyingType(target), CultureInfo.InvariantCulture));
                }
                else if (IsNumeric(Type.GetTypeCode(target)) || target == typeof(bool) || target == typeof(char))
                {
                    if (value is IConvertible && !(value is string))
                        return Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
                }
            }
            catch (InvalidCastException)
            {
            }
            catch (OverflowException)
            {
            }
            catch (FormatException)
            {
            }
            catch (ArgumentException)
            {
            }
            return value;
        }

        /// <summary>
        /// Boo's ==: numbers are compared by value across numeric types (1 == 1.0f), built-in
        /// arrays element by element, anything else with Equals in either direction. A null operand
        /// is compared with the other side's Equals(null), so types that override Equals to equal
        /// null (destroyed Unity objects) compare equal to null.
        /// </summary>
        public static bool EqualityOperator(object lhs, object rhs)
        {
            if (ReferenceEquals(lhs, rhs))
                return true;
            if (lhs == null)
                return rhs.Equals(null);
            if (rhs == null)
                return lhs.Equals(null);

            TypeCode lhsCode = Type.GetTypeCode(lhs.GetType());
            TypeCode rhsCode = Type.GetTypeCode(rhs.GetType());
            if (IsNumeric(lhsCode) && IsNumeric(rhsCode))
                return NumericEquals(lhs, lhsCode, rhs, rhsCode);

            System.Array lhsArray = lhs as System.Array;
            System.Array rhsArray = rhs as System.Array;
            if (lhsArray != null && rhsArray != null)
                return ArrayEquals(lhsArray, rhsArray);

            return lhs.Equals(rhs) || rhs.Equals(lhs);
        }

        private static bool IsNumeric(TypeCode code)
        {
            switch (code)
            {
                case TypeCode.SByte:
                case TypeCode.Byte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                case TypeCode.UInt32:
                case TypeCode.Int64:
                case TypeCode.UInt64:
                case TypeCode.Single:
                case TypeCode.Double:
                case TypeCode.Decimal:
                    return true;
                default:
                    return false;
            }
        }

        private static bool NumericEquals(object lhs, TypeCode lhsCode, object rhs, TypeCode rhsCode)
        {
            bool lhsFloating = lhsCode == TypeCode.Single || lhsCode == TypeCode.Double;
            bool rhsFloating = rhsCode == TypeCode.Single || rhsCode == TypeCode.Double;
            if (lhsFloating || rhsFloating)
            {
                if (lhsCode == TypeCode.Single && rhsCode == TypeCode.Single)
                    return (float)lhs == (float)rhs;
                return Convert.ToDouble(lhs, CultureInfo.InvariantCulture) == Convert.ToDouble(rhs, CultureInfo.InvariantCulture);
            }
            // Every integral type and decimal fits in decimal exactly.
            return Convert.ToDecimal(lhs, CultureInfo.InvariantCulture) == Convert.ToDecimal(rhs, CultureInfo.InvariantCulture);
        }

        private static bool ArrayEquals(System.Array lhs, System.Array rhs)
        {
            if (lhs.Rank != 1 || rhs.Rank != 1)
                throw new ArgumentException("Only one-dimensional arrays can be compared.");
            if (lhs.Length != rhs.Length)
                return false;
            for (int i = 0; i < lhs.Length; i++)
            {
                if (!EqualityOperator(lhs.GetValue(i), rhs.GetValue(i)))
                    return false;
            }
            return true;
        }

        // A public static op_Implicit (preferred) or op_Explicit declared on either type that takes
        // fromType (or a base of it) and returns toType (or a subtype of it).
        private static MethodInfo FindConversionOperator(Type fromType, Type toType)
        {
            foreach (string name in new[] { "op_Implicit", "op_Explicit" })
            {
                MethodInfo found = FindConversionOperator(fromType, fromType, toType, name)
                    ?? FindConversionOperator(toType, fromType, toType, name);
                if (found != null)
                    return found;
            }
            return null;
        }

        private static MethodInfo FindConversionOperator(Type declaringType, Type fromType, Type toType, string name)
        {
            foreach (MethodInfo method in declaringType.GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy))
            {
                if (method.Name != name || !toType.IsAssignableFrom(method.ReturnType))
                    continue;
                ParameterInfo[] parameters = method.GetParameters();
                if (parameters.Length == 1 && parameters[0].ParameterType.IsAssignableFrom(fromType))
                    return method;
            }
            return null;
        }
    }
}
