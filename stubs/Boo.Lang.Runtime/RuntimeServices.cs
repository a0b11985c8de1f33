// Stand-in for the Boo runtime library (Boo.Lang.dll): the late-bound helpers that
// compiled UnityScript code calls.
using System;
using System.Numerics;
using System.Reflection;

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		// String concatenation; null counts as empty text.
		public static string op_Addition(string lhs, string rhs)
		{
			return string.Concat(lhs, rhs);
		}

		public static string op_Addition(string lhs, object rhs)
		{
			return string.Concat(lhs, rhs);
		}

		public static string op_Addition(object lhs, string rhs)
		{
			return string.Concat(lhs, rhs);
		}

		// Element-wise array equality.
		public static bool op_Equality(Array lhs, Array rhs)
		{
			if (lhs == rhs)
			{
				return true;
			}
			if (lhs == null || rhs == null || lhs.Length != rhs.Length)
			{
				return false;
			}
			for (int i = 0; i < lhs.Length; i++)
			{
				if (!EqualityOperator(lhs.GetValue(i), rhs.GetValue(i)))
				{
					return false;
				}
			}
			return true;
		}

		public static object Coerce(object value, Type toType)
		{
			if (value == null || toType.IsInstanceOfType(value))
			{
				return value;
			}
			if (IsNumber(value) && IsNumberType(toType))
			{
				return Convert.ChangeType(value, toType);
			}
			// Only a value already of the target type, or a number-to-number change, is handled
			// here. Anything else throws, whereas the Boo runtime also tries the value's
			// conversion operators.
			throw new InvalidCastException("Cannot convert " + value.GetType() + " to " + toType + ".");
		}

		public static bool EqualityOperator(object lhs, object rhs)
		{
			if (lhs == rhs)
			{
				return true;
			}
			// A null side asks the other side, so engine objects can compare equal to null.
			if (lhs == null)
			{
				return rhs.Equals(lhs);
			}
			if (rhs == null)
			{
				return lhs.Equals(rhs);
			}
			if (IsNumber(lhs) && IsNumber(rhs))
			{
				return (bool)InvokeBinaryOperator("op_Equality", lhs, rhs);
			}
			return lhs.Equals(rhs);
		}

		// A negative index counts from the end.
		public static int NormalizeArrayIndex(Array array, int index)
		{
			return index < 0 ? index + array.Length : index;
		}

		// Reads a property or field by name.
		public static object GetProperty(object target, string name)
		{
			const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
			for (Type type = target.GetType(); type != null; type = type.BaseType)
			{
				PropertyInfo property = type.GetProperty(name, flags);
				if (property != null && property.GetIndexParameters().Length == 0)
				{
					return property.GetValue(target);
				}
				FieldInfo field = type.GetField(name, flags);
				if (field != null)
				{
					return field.GetValue(target);
				}
			}
			throw new MissingMemberException(target.GetType().FullName, name);
		}

		public static float UnboxSingle(object value)
		{
			if (!IsNumber(value))
			{
				throw new InvalidCastException("Cannot convert " + (value == null ? "null" : value.GetType().ToString()) + " to float.");
			}
			return Convert.ToSingle(value);
		}

		// Arithmetic and comparison operators on numbers of any type; both sides are promoted
		// to a common type first (int, long, decimal, float or double).
		public static object InvokeBinaryOperator(string operatorName, object lhs, object rhs)
		{
			// Operands that are not numbers throw here, whereas the Boo runtime also calls the
			// operator methods declared on the operand types, such as op_Addition on a vector.
			if (!IsNumber(lhs) || !IsNumber(rhs))
			{
				throw new MissingMethodException("No operator " + operatorName + " for " + lhs + " and " + rhs + ".");
			}
			TypeCode l = Type.GetTypeCode(lhs.GetType());
			TypeCode r = Type.GetTypeCode(rhs.GetType());
			if (l == TypeCode.Double || r == TypeCode.Double)
			{
				return Apply(operatorName, Convert.ToDouble(lhs), Convert.ToDouble(rhs));
			}
			if (l == TypeCode.Single || r == TypeCode.Single)
			{
				return Apply(operatorName, Convert.ToSingle(lhs), Convert.ToSingle(rhs));
			}
			if (l == TypeCode.Decimal || r == TypeCode.Decimal || l == TypeCode.UInt64 || r == TypeCode.UInt64)
			{
				return Apply(operatorName, Convert.ToDecimal(lhs), Convert.ToDecimal(rhs));
			}
			if (l == TypeCode.Int64 || r == TypeCode.Int64 || l == TypeCode.UInt32 || r == TypeCode.UInt32)
			{
				return Apply(operatorName, Convert.ToInt64(lhs), Convert.ToInt64(rhs));
			}
			return Apply(operatorName, Convert.ToInt32(lhs), Convert.ToInt32(rhs));
		}

		private static object Apply<T>(string operatorName, T a, T b) where T : INumber<T>
		{
			switch (operatorName)
			{
				case "op_Addition": return a + b;
				case "op_Subtraction": return a - b;
				case "op_Multiply": return a * b;
				case "op_Division": return a / b;
				case "op_Modulus": return a % b;
				case "op_LessThan": return a < b;
				case "op_LessThanOrEqual": return a <= b;
				case "op_GreaterThan": return a > b;
				case "op_GreaterThanOrEqual": return a >= b;
				case "op_Equality": return a == b;
				case "op_Inequality": return a != b;
			}
			throw new MissingMethodException("Unknown operator " + operatorName + ".");
		}

		private static bool IsNumber(object value)
		{
			return value != null && IsNumberType(value.GetType());
		}

		private static bool IsNumberType(Type type)
		{
			if (type.IsEnum)
			{
				return false;
			}
			switch (Type.GetTypeCode(type))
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
			}
			return false;
		}
	}
}
