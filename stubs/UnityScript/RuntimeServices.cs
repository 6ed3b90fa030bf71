// Stand-in for the Boo runtime (Boo.Lang.dll): see README.md.
using System;
using System.Globalization;
using System.Numerics;
using System.Reflection;

// Declaring Boo.Lang.Runtime also declares Boo.Lang, which is all `using Boo.Lang;` in src needs (it uses no type from it).
namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		public static float UnboxSingle(object value)
		{
			if (value == null) throw new NullReferenceException("Cannot unbox null to float.");
			if (!IsNumeric(value)) throw new InvalidCastException("Cannot unbox " + value.GetType() + " to float.");
			return Convert.ToSingle(value, CultureInfo.InvariantCulture);
		}

		public static string op_Addition(string lhs, object rhs) => lhs + rhs;

		/// <summary>
		/// Boo's Coerce first lets a value that implements ICoercible convert itself. This stub has
		/// no such step: it only tries a numeric conversion, an enum conversion and an op_Implicit
		/// or op_Explicit operator.
		/// </summary>
		public static object Coerce(object value, Type toType)
		{
			if (value == null || toType.IsInstanceOfType(value)) return value;
			if (IsNumeric(value) && IsNumericType(toType)) return Convert.ChangeType(value, toType, CultureInfo.InvariantCulture);
			if (IsNumeric(value) && toType.IsEnum) return Enum.ToObject(toType, value);
			MethodInfo op = FindConversion(value.GetType(), value.GetType(), toType) ?? FindConversion(toType, value.GetType(), toType);
			if (op != null) return op.Invoke(null, new[] { value });
			throw new InvalidCastException("Cannot coerce " + value.GetType() + " to " + toType + ".");
		}

		public static bool EqualityOperator(object lhs, object rhs)
		{
			if (ReferenceEquals(lhs, rhs)) return true;
			if (lhs != null && rhs != null && IsNumeric(lhs) && IsNumeric(rhs))
				return (bool)Numeric("op_Equality", lhs, rhs);
			object[] args = { lhs, rhs };
			MethodInfo op = FindOperator("op_Equality", lhs?.GetType(), args) ?? FindOperator("op_Equality", rhs?.GetType(), args);
			if (op != null && op.ReturnType == typeof(bool)) return (bool)op.Invoke(null, args);
			// Arrays get no element-by-element comparison here, unlike Boo's EqualityOperator, so
			// two distinct arrays with equal items fall through to Equals and compare unequal.
			return lhs != null ? lhs.Equals(rhs) : rhs.Equals(lhs);
		}

		public static object InvokeBinaryOperator(string operatorName, object lhs, object rhs)
		{
			if (lhs != null && rhs != null && IsNumeric(lhs) && IsNumeric(rhs))
			{
				object result = Numeric(operatorName, lhs, rhs);
				if (result != null) return result;
			}
			object[] args = { lhs, rhs };
			MethodInfo op = FindOperator(operatorName, lhs?.GetType(), args) ?? FindOperator(operatorName, rhs?.GetType(), args);
			if (op == null) throw new MissingMethodException("No operator " + operatorName + " for " + (lhs?.GetType().ToString() ?? "null") + " and " + (rhs?.GetType().ToString() ?? "null") + ".");
			ParameterInfo[] ps = op.GetParameters();
			for (int i = 0; i < 2; i++)
				if (args[i] != null && !ps[i].ParameterType.IsInstanceOfType(args[i])) args[i] = Convert.ChangeType(args[i], ps[i].ParameterType, CultureInfo.InvariantCulture);
			return op.Invoke(null, args);
		}

		// C# numeric promotion: the wider of the two operand types, at least int.
		static object Numeric(string op, object lhs, object rhs)
		{
			TypeCode a = Type.GetTypeCode(lhs.GetType()), b = Type.GetTypeCode(rhs.GetType());
			TypeCode t = a == TypeCode.Decimal || b == TypeCode.Decimal ? TypeCode.Decimal
				: a == TypeCode.Double || b == TypeCode.Double ? TypeCode.Double
				: a == TypeCode.Single || b == TypeCode.Single ? TypeCode.Single
				: a == TypeCode.UInt64 || b == TypeCode.UInt64 ? TypeCode.UInt64
				: a == TypeCode.Int64 || b == TypeCode.Int64 ? TypeCode.Int64
				: a == TypeCode.UInt32 || b == TypeCode.UInt32 ? (IsSigned(a) || IsSigned(b) ? TypeCode.Int64 : TypeCode.UInt32)
				: TypeCode.Int32;
			IFormatProvider c = CultureInfo.InvariantCulture;
			switch (t)
			{
				case TypeCode.Decimal: return Apply(op, Convert.ToDecimal(lhs, c), Convert.ToDecimal(rhs, c));
				case TypeCode.Double: return Apply(op, Convert.ToDouble(lhs, c), Convert.ToDouble(rhs, c));
				case TypeCode.Single: return Apply(op, Convert.ToSingle(lhs, c), Convert.ToSingle(rhs, c));
				case TypeCode.UInt64: return Apply(op, Convert.ToUInt64(lhs, c), Convert.ToUInt64(rhs, c));
				case TypeCode.Int64: return Apply(op, Convert.ToInt64(lhs, c), Convert.ToInt64(rhs, c));
				case TypeCode.UInt32: return Apply(op, Convert.ToUInt32(lhs, c), Convert.ToUInt32(rhs, c));
				default: return Apply(op, Convert.ToInt32(lhs, c), Convert.ToInt32(rhs, c));
			}
		}

		static object Apply<T>(string op, T a, T b) where T : INumber<T> => op switch
		{
			"op_Addition" => a + b,
			"op_Subtraction" => a - b,
			"op_Multiply" => a * b,
			"op_Division" => a / b,
			"op_Modulus" => a % b,
			"op_Equality" => a == b,
			"op_Inequality" => a != b,
			"op_LessThan" => a < b,
			"op_LessThanOrEqual" => a <= b,
			"op_GreaterThan" => a > b,
			"op_GreaterThanOrEqual" => a >= b,
			_ => null,
		};

		// The static method `name` declared on type or a base type (most derived first) taking the two operands;
		// a numeric operand may stand for any numeric parameter.
		static MethodInfo FindOperator(string name, Type type, object[] args)
		{
			for (; type != null; type = type.BaseType)
				foreach (MethodInfo m in type.GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name) continue;
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 2 && Accepts(ps[0].ParameterType, args[0]) && Accepts(ps[1].ParameterType, args[1])) return m;
				}
			return null;
		}

		static bool Accepts(Type parameter, object arg) =>
			arg == null ? !parameter.IsValueType || Nullable.GetUnderlyingType(parameter) != null
			: parameter.IsInstanceOfType(arg) || IsNumeric(arg) && IsNumericType(parameter);

		static MethodInfo FindConversion(Type on, Type from, Type to)
		{
			foreach (MethodInfo m in on.GetMethods(BindingFlags.Public | BindingFlags.Static))
				if ((m.Name == "op_Implicit" || m.Name == "op_Explicit") && m.ReturnType == to)
				{
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 1 && ps[0].ParameterType.IsAssignableFrom(from)) return m;
				}
			return null;
		}

		static bool IsNumeric(object value) => IsNumericType(value.GetType());

		static bool IsNumericType(Type type) => !type.IsEnum && Type.GetTypeCode(type) is >= TypeCode.SByte and <= TypeCode.Decimal;

		static bool IsSigned(TypeCode code) => code is TypeCode.SByte or TypeCode.Int16 or TypeCode.Int32 or TypeCode.Int64;
	}
}
