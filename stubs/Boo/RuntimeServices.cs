// Stands in for Boo.Lang.Runtime.RuntimeServices (Boo runtime): the late-bound helpers that Boo-compiled plug-ins call.
using System;
using System.Collections;
using System.Reflection;

namespace Boo.Lang.Runtime
{
    public static class RuntimeServices
    {
        const BindingFlags Members = BindingFlags.Public | BindingFlags.Instance;

        public static object GetProperty(object target, string name)
        {
            return target.GetType().InvokeMember(name, Members | BindingFlags.GetProperty | BindingFlags.GetField, null, target, null);
        }

        public static object GetSlice(object target, string name, object[] args)
        {
            Array array = target as Array;
            if (array != null && name.Length == 0)
                return array.GetValue(Array.ConvertAll(args, Convert.ToInt32));
            return target.GetType().InvokeMember(name, Members | BindingFlags.GetProperty, null, target, args);
        }

        public static object Invoke(object target, string name, object[] args)
        {
            return target.GetType().InvokeMember(name, Members | BindingFlags.InvokeMethod, null, target, args);
        }

        public static object InvokeBinaryOperator(string operatorName, object lhs, object rhs)
        {
            if (operatorName == "op_Addition" && (lhs is string || rhs is string))
                return string.Concat(lhs, rhs);

            if (IsNumber(lhs) && IsNumber(rhs))
            {
                TypeCode type = (TypeCode)Math.Max((int)Type.GetTypeCode(lhs.GetType()), (int)Type.GetTypeCode(rhs.GetType()));
                if (operatorName == "op_GreaterThan")
                    return Compare(lhs, rhs) > 0;
                if (operatorName == "op_Addition")
                {
                    switch (type)
                    {
                        case TypeCode.UInt32: return Convert.ToUInt32(lhs) + Convert.ToUInt32(rhs);
                        case TypeCode.Int64: return Convert.ToInt64(lhs) + Convert.ToInt64(rhs);
                        case TypeCode.UInt64: return Convert.ToUInt64(lhs) + Convert.ToUInt64(rhs);
                        case TypeCode.Single:
                        case TypeCode.Double: return Convert.ToDouble(lhs) + Convert.ToDouble(rhs);
                        case TypeCode.Decimal: return Convert.ToDecimal(lhs) + Convert.ToDecimal(rhs);
                        default: return Convert.ToInt32(lhs) + Convert.ToInt32(rhs);
                    }
                }
            }

            MethodInfo op = lhs.GetType().GetMethod(operatorName, new Type[] { lhs.GetType(), rhs.GetType() })
                ?? rhs.GetType().GetMethod(operatorName, new Type[] { lhs.GetType(), rhs.GetType() });
            if (op == null)
                throw new InvalidOperationException(operatorName + " is not defined for " + lhs.GetType() + " and " + rhs.GetType());
            return op.Invoke(null, new object[] { lhs, rhs });
        }

        public static string op_Addition(string lhs, string rhs)
        {
            return string.Concat(lhs, rhs);
        }

        public static string op_Addition(string lhs, object rhs)
        {
            return string.Concat(lhs, rhs);
        }

        public static bool EqualityOperator(object lhs, object rhs)
        {
            if (lhs == null || rhs == null)
                return lhs == rhs;
            if (IsNumber(lhs) && IsNumber(rhs))
                return Compare(lhs, rhs) == 0;
            return lhs.Equals(rhs);
        }

        public static bool ToBool(object value)
        {
            if (value == null)
                return false;
            if (value is bool)
                return (bool)value;
            if (value is string)
                return ((string)value).Length > 0;
            if (IsNumber(value))
                return Compare(value, 0) != 0;
            return true;
        }

        public static int UnboxInt32(object value)
        {
            return Convert.ToInt32(value);
        }

        public static ulong UnboxUInt64(object value)
        {
            return Convert.ToUInt64(value);
        }

        public static IEnumerable GetEnumerable(object value)
        {
            IEnumerable enumerable = value as IEnumerable;
            if (enumerable == null)
                throw new ArgumentException("Cannot iterate over " + (value == null ? "null" : value.GetType().ToString()));
            return enumerable;
        }

        public static object MoveNext(IEnumerator enumerator)
        {
            if (!enumerator.MoveNext())
                throw new InvalidOperationException("Too few values to unpack");
            return enumerator.Current;
        }

        static bool IsNumber(object value)
        {
            TypeCode code = Type.GetTypeCode(value.GetType());
            return code >= TypeCode.SByte && code <= TypeCode.Decimal;
        }

        static int Compare(object lhs, object rhs)
        {
            TypeCode code = (TypeCode)Math.Max((int)Type.GetTypeCode(lhs.GetType()), (int)Type.GetTypeCode(rhs.GetType()));
            if (code == TypeCode.Single || code == TypeCode.Double)
                return Convert.ToDouble(lhs).CompareTo(Convert.ToDouble(rhs));
            return Convert.ToDecimal(lhs).CompareTo(Convert.ToDecimal(rhs));
        }
    }
}
