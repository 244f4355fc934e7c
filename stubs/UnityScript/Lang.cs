// Stand-in for UnityScript's runtime library (UnityScript.Lang), which is not available outside
// Unity: only the members the game calls (Array, UnityBuiltins.parseInt/parseFloat,
// Extensions.get_length, UnityRuntimeServices.GetEnumerator), with UnityScript's semantics.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityScript.Lang
{
    /// <summary>
    /// UnityScript's dynamic, untyped array (a JavaScript-style list of objects).
    /// Setting an index at or past the end grows the array, filling the gap with null.
    /// </summary>
    [Serializable]
    public class Array : IList
    {
        private readonly List<object> items;

        public Array()
        {
            items = new List<object>();
        }

        /// <summary>UnityScript's <c>new Array(n)</c>: an array of <paramref name="length"/> nulls.</summary>
        public Array(int length)
        {
            if (length < 0)
                throw new ArgumentOutOfRangeException(nameof(length), "Array length must not be negative.");
            items = new List<object>(length);
            Grow(length);
        }

        /// <summary>
        /// Copies the elements of a collection. A string counts as one element, not as its characters.
        /// </summary>
        public Array(IEnumerable collection)
        {
            items = new List<object>();
            if (collection == null)
                throw new ArgumentNullException(nameof(collection));
            if (collection is string)
                items.Add(collection);
            else
                AddRange(collection);
        }

        /// <summary>
        /// An array of the given elements. As in UnityScript, a single argument that is itself a
        /// collection (other than a string) is copied element by element.
        /// </summary>
        public Array(params object[] values)
        {
            items = new List<object>();
            if (values == null)
            {
                // new Array((object[])null) or new Array(null): one null element, like new Array(x) with x null.
                items.Add(null);
                return;
            }
            if (values.Length == 1 && values[0] is IEnumerable single && !(values[0] is string))
                AddRange(single);
            else
                AddRange(values);
        }

        /// <summary>Wraps a copy of a built-in array, as UnityScript converts them implicitly.</summary>
        public static implicit operator Array(System.Array builtin)
        {
            if (builtin == null) return null;
            return new Array((IEnumerable)builtin);
        }

        /// <summary>Number of elements. Setting it truncates or pads with null.</summary>
        public int length
        {
            get { return items.Count; }
            set
            {
                if (value < 0)
                    throw new ArgumentOutOfRangeException(nameof(value), "Array length must not be negative.");
                if (value < items.Count)
                    items.RemoveRange(value, items.Count - value);
                else
                    Grow(value);
            }
        }

        public int Count
        {
            get { return items.Count; }
        }

        /// <summary>Reading past the end throws; writing at or past the end grows the array.</summary>
        public object this[int index]
        {
            get { return items[index]; }
            set
            {
                if (index < 0)
                    throw new ArgumentOutOfRangeException(nameof(index), "Array index must not be negative.");
                Grow(index + 1);
                items[index] = value;
            }
        }

        public void Add(object value)
        {
            items.Add(value);
        }

        /// <summary>Appends one element and returns the new length.</summary>
        public int Push(object value)
        {
            items.Add(value);
            return items.Count;
        }

        /// <summary>Removes and returns the last element.</summary>
        public object Pop()
        {
            if (items.Count == 0)
                throw new InvalidOperationException("Pop on an empty Array.");
            int last = items.Count - 1;
            object popped = items[last];
            items.RemoveAt(last);
            return popped;
        }

        public void Clear()
        {
            items.Clear();
        }

        public void RemoveAt(int index)
        {
            items.RemoveAt(index);
        }

        /// <summary>Removes the first element equal to <paramref name="value"/>, if any.</summary>
        public void Remove(object value)
        {
            items.Remove(value);
        }

        public bool Contains(object value)
        {
            return items.Contains(value);
        }

        public int IndexOf(object value)
        {
            return items.IndexOf(value);
        }

        public void Insert(int index, object value)
        {
            items.Insert(index, value);
        }

        /// <summary>
        /// Copies the elements into a new built-in array of <paramref name="elementType"/>.
        /// Null elements become the element type's default value; elements of another type are
        /// converted (numeric conversion, conversion operators) and otherwise cause an InvalidCastException.
        /// </summary>
        public System.Array ToBuiltin(Type elementType)
        {
            if (elementType == null)
                throw new ArgumentNullException(nameof(elementType));
            System.Array result = System.Array.CreateInstance(elementType, items.Count);
            for (int i = 0; i < items.Count; i++)
            {
                object item = items[i];
                if (item == null)
                    continue;
                if (!elementType.IsInstanceOfType(item))
                {
                    item = Boo.Lang.Runtime.RuntimeServices.Coerce(item, elementType);
                    if (item != null && !elementType.IsInstanceOfType(item))
                        throw new InvalidCastException(
                            "Array element " + i + " of type " + items[i].GetType().FullName +
                            " cannot be stored in an array of " + elementType.FullName + ".");
                }
                result.SetValue(item, i);
            }
            return result;
        }

        public IEnumerator GetEnumerator()
        {
            return items.GetEnumerator();
        }

        /// <summary>Elements joined with commas, as UnityScript prints an Array.</summary>
        public override string ToString()
        {
            var parts = new string[items.Count];
            for (int i = 0; i < items.Count; i++)
                parts[i] = items[i] == null ? string.Empty : items[i].ToString();
            return string.Join(",", parts);
        }

        private void Grow(int newLength)
        {
            while (items.Count < newLength)
                items.Add(null);
        }

        private void AddRange(IEnumerable collection)
        {
            foreach (object item in collection)
                items.Add(item);
        }

        // IList / ICollection plumbing.
        int IList.Add(object value)
        {
            items.Add(value);
            return items.Count - 1;
        }

        bool IList.IsFixedSize
        {
            get { return false; }
        }

        bool IList.IsReadOnly
        {
            get { return false; }
        }

        bool ICollection.IsSynchronized
        {
            get { return false; }
        }

        object ICollection.SyncRoot
        {
            get { return ((ICollection)items).SyncRoot; }
        }

        void ICollection.CopyTo(System.Array array, int index)
        {
            ((ICollection)items).CopyTo(array, index);
        }
    }

    /// <summary>UnityScript's global functions parseInt and parseFloat.</summary>
    public static class UnityBuiltins
    {
        /// <summary>
        /// JavaScript-style parseInt: reads the leading integer after optional whitespace and sign,
        /// ignoring whatever follows ("3.7" gives 3, "42\r" gives 42). No digits gives 0;
        /// values out of range are clamped to int.
        /// </summary>
        public static int parseInt(string value)
        {
            if (value == null) return 0;
            int pos = SkipWhitespace(value, 0);
            bool negative = false;
            if (pos < value.Length && (value[pos] == '+' || value[pos] == '-'))
            {
                negative = value[pos] == '-';
                pos++;
            }
            long result = 0;
            bool any = false;
            while (pos < value.Length && value[pos] >= '0' && value[pos] <= '9')
            {
                any = true;
                if (result <= int.MaxValue)
                    result = result * 10 + (value[pos] - '0');
                pos++;
            }
            if (!any) return 0;
            if (negative) result = -result;
            if (result > int.MaxValue) return int.MaxValue;
            if (result < int.MinValue) return int.MinValue;
            return (int)result;
        }

        public static int parseInt(int value)
        {
            return value;
        }

        /// <summary>Truncates toward zero, as UnityScript's parseInt(float).</summary>
        public static int parseInt(float value)
        {
            return (int)value;
        }

        public static int parseInt(double value)
        {
            return (int)value;
        }

        /// <summary>
        /// Reads a float. A whole-string number in invariant format ("1.5", "1E-05", "NaN") is read
        /// first, then one in the current culture's format (float.ToString() output on a machine
        /// with a decimal comma), then the longest leading invariant number ("12.5abc" gives 12.5).
        /// Anything else gives 0.
        /// </summary>
        public static float parseFloat(string value)
        {
            if (value == null) return 0f;
            double d;
            if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                return (float)d;
            if (double.TryParse(value, NumberStyles.Float, CultureInfo.CurrentCulture, out d))
                return (float)d;
            string prefix = LeadingNumber(value);
            if (prefix != null && double.TryParse(prefix, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                return (float)d;
            return 0f;
        }

        public static float parseFloat(int value)
        {
            return value;
        }

        public static float parseFloat(float value)
        {
            return value;
        }

        public static float parseFloat(double value)
        {
            return (float)value;
        }

        private static int SkipWhitespace(string s, int pos)
        {
            while (pos < s.Length && char.IsWhiteSpace(s[pos])) pos++;
            return pos;
        }

        // The longest prefix (after whitespace) shaped like [sign]digits[.digits][e[sign]digits], or null.
        private static string LeadingNumber(string s)
        {
            int start = SkipWhitespace(s, 0);
            int pos = start;
            if (pos < s.Length && (s[pos] == '+' || s[pos] == '-')) pos++;
            int digits = 0;
            while (pos < s.Length && s[pos] >= '0' && s[pos] <= '9') { pos++; digits++; }
            if (pos < s.Length && s[pos] == '.')
            {
                int afterPoint = pos + 1;
                int fraction = 0;
                while (afterPoint < s.Length && s[afterPoint] >= '0' && s[afterPoint] <= '9') { afterPoint++; fraction++; }
                if (digits + fraction > 0)
                {
                    pos = afterPoint;
                    digits += fraction;
                }
            }
            if (digits == 0) return null;
            if (pos < s.Length && (s[pos] == 'e' || s[pos] == 'E'))
            {
                int exp = pos + 1;
                if (exp < s.Length && (s[exp] == '+' || s[exp] == '-')) exp++;
                int expDigits = 0;
                while (exp < s.Length && s[exp] >= '0' && s[exp] <= '9') { exp++; expDigits++; }
                if (expDigits > 0) pos = exp;
            }
            return s.Substring(start, pos - start);
        }
    }

    /// <summary>UnityScript's <c>.length</c> on built-in arrays and strings, as compiled calls.</summary>
    public static class Extensions
    {
        public static int get_length(System.Array array)
        {
            return array.Length;
        }

        public static int get_length(string text)
        {
            return text.Length;
        }
    }

    /// <summary>What UnityScript's compiled <c>for (x in obj)</c> calls to start an enumeration.</summary>
    public static class UnityRuntimeServices
    {
        /// <summary>
        /// An enumerator over <paramref name="obj"/>: empty for null; the object's own enumerator for an
        /// IEnumerable; the object itself for an IEnumerator; otherwise a public GetEnumerator()
        /// method, or for a Transform-like object (childCount + GetChild(int)) its children.
        /// </summary>
        public static IEnumerator GetEnumerator(object obj)
        {
            if (obj == null)
                return EmptyEnumerator();
            IEnumerable enumerable = obj as IEnumerable;
            if (enumerable != null)
                return enumerable.GetEnumerator();
            IEnumerator enumerator = obj as IEnumerator;
            if (enumerator != null)
                return enumerator;

            Type type = obj.GetType();
            MethodInfo getEnumerator = type.GetMethod("GetEnumerator", BindingFlags.Public | BindingFlags.Instance, null, Type.EmptyTypes, null);
            if (getEnumerator != null && typeof(IEnumerator).IsAssignableFrom(getEnumerator.ReturnType))
                return (IEnumerator)getEnumerator.Invoke(obj, null);

            PropertyInfo childCount = type.GetProperty("childCount", BindingFlags.Public | BindingFlags.Instance);
            MethodInfo getChild = type.GetMethod("GetChild", BindingFlags.Public | BindingFlags.Instance, null, new[] { typeof(int) }, null);
            if (childCount != null && childCount.PropertyType == typeof(int) && getChild != null)
                return Children(obj, childCount, getChild);

            throw new InvalidOperationException("Cannot enumerate an object of type " + type.FullName + ".");
        }

        private static IEnumerator EmptyEnumerator()
        {
            yield break;
        }

        private static IEnumerator Children(object parent, PropertyInfo childCount, MethodInfo getChild)
        {
            for (int i = 0; i < (int)childCount.GetValue(parent, null); i++)
                yield return getChild.Invoke(parent, new object[] { i });
        }
    }
}
