// Stand-in for DevExpress.Data.Filtering.Helpers (the criteria evaluator), written from the callers in
// this repository (grid ActiveFilterString, XPCollection Criteria/Filter/Sorting); the real library is
// not served by any registry here. Values are read from the given property descriptors (so a grid can
// add unbound columns), else from the object's CLR properties and fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Text.RegularExpressions;

namespace DevExpress.Data.Filtering.Helpers
{
    /// <summary>
    /// Evaluates criteria against objects. Property names may carry a "&lt;Type&gt;" prefix (ignored)
    /// and dots (a path); "[Collection].Count" counts a list. '=' compares strings ordinally, Like is
    /// case-insensitive with % and _ wildcards over the value's text; null equals only null and
    /// differs from any value.
    /// </summary>
    public class ExpressionEvaluator
    {
        private readonly PropertyDescriptorCollection _properties;
        private readonly CriteriaOperator _criteria;
        private readonly Dictionary<string, Regex> _patterns = new Dictionary<string, Regex>();

        private readonly bool _storeNulls;

        public ExpressionEvaluator(PropertyDescriptorCollection properties, CriteriaOperator criteria)
        {
            _properties = properties;
            _criteria = criteria;
        }

        /// <summary>
        /// With storeNulls the criteria act as a store query does: a comparison of a null property
        /// value is false (except null = null); comparing with a null constant tests for null.
        /// </summary>
        internal ExpressionEvaluator(PropertyDescriptorCollection properties, CriteriaOperator criteria, bool storeNulls)
            : this(properties, criteria)
        {
            _storeNulls = storeNulls;
        }

        /// <summary>True when the object meets the criteria (null criteria: always).</summary>
        public bool Fit(object theObject)
        {
            return ReferenceEquals(_criteria, null) || ToBoolean(Evaluate(theObject));
        }

        public object Evaluate(object theObject)
        {
            return Eval(_criteria, theObject);
        }

        private object Eval(CriteriaOperator op, object row)
        {
            switch (op)
            {
                case null:
                    return null;
                case OperandValue value:
                    return value.Value;
                case OperandProperty property:
                    return GetValue(row, property.PropertyName);
                case AggregateOperand aggregate:
                    return Count(Eval(aggregate.Collection, row));
                case BinaryOperator binary:
                    var leftValue = Eval(binary.LeftOperand, row);
                    var rightValue = Eval(binary.RightOperand, row);
                    if (_storeNulls && binary.OperatorType == BinaryOperatorType.NotEqual && (leftValue == null || rightValue == null))
                        return IsNullConstant(binary.LeftOperand) ? rightValue != null : IsNullConstant(binary.RightOperand) && leftValue != null;
                    return Compare(leftValue, rightValue, binary.OperatorType);
                case GroupOperator group:
                    if (group.OperatorType == GroupOperatorType.And) return group.Operands.All(o => ToBoolean(Eval(o, row)));
                    return group.Operands.Count == 0 || group.Operands.Any(o => ToBoolean(Eval(o, row)));
                case UnaryOperator unary:
                    return !ToBoolean(Eval(unary.Operand, row));
                case InOperator inOperator:
                    var left = Eval(inOperator.LeftOperand, row);
                    return inOperator.Operands.Any(o => ValuesEqual(left, Eval(o, row)));
                case FunctionOperator function:
                    return Call(function, row);
                default:
                    throw new NotSupportedException("Cannot evaluate " + op.GetType().Name);
            }
        }

        private static bool IsNullConstant(CriteriaOperator operand)
        {
            return ReferenceEquals(operand, null) || operand is OperandValue && ((OperandValue)operand).Value == null;
        }

        private object Call(FunctionOperator function, object row)
        {
            var args = function.Operands;
            if (string.Equals(function.FunctionName, "IsNull", StringComparison.OrdinalIgnoreCase))
            {
                var value = Eval(args[0], row);
                if (args.Count == 1) return value == null;
                return value ?? Eval(args[1], row);
            }
            if (function.IsLike) return Like(Eval(args[0], row), Eval(args[1], row));
            // Functions other than IsNull and Like throw NotSupportedException here, while the
            // DevExpress evaluator computes its built-in functions such as Upper, Len or Iif.
            throw new NotSupportedException("Unknown criteria function " + function.FunctionName);
        }

        private static int Count(object collection)
        {
            if (collection == null) return 0;
            var list = collection as ICollection;
            if (list != null) return list.Count;
            var items = collection as IEnumerable;
            if (items == null) throw new InvalidOperationException("Count of a value that is not a collection: " + collection);
            return items.Cast<object>().Count();
        }

        private bool Like(object value, object pattern)
        {
            if (value == null || pattern == null) return false;
            var text = value as string ?? Convert.ToString(value, CultureInfo.CurrentCulture);
            var mask = pattern as string ?? Convert.ToString(pattern, CultureInfo.CurrentCulture);
            Regex regex;
            if (!_patterns.TryGetValue(mask, out regex))
            {
                var expression = new StringBuilder("^");
                foreach (char c in mask)
                {
                    if (c == '%') expression.Append(".*");
                    else if (c == '_') expression.Append('.');
                    else expression.Append(Regex.Escape(c.ToString()));
                }
                expression.Append('$');
                _patterns[mask] = regex = new Regex(expression.ToString(), RegexOptions.IgnoreCase | RegexOptions.Singleline | RegexOptions.CultureInvariant);
            }
            return regex.IsMatch(text);
        }

        #region Property values

        private readonly Dictionary<string, PropertyDescriptor> _descriptors = new Dictionary<string, PropertyDescriptor>(StringComparer.Ordinal);

        private object GetValue(object row, string path)
        {
            if (row == null) return null;
            var parts = path.Split('.');
            object value = row;
            for (int i = 0; i < parts.Length && value != null; i++)
            {
                var name = parts[i];
                // "<Type>Name" reads Name (the prefix names the class the property belongs to).
                if (name.StartsWith("<", StringComparison.Ordinal) && name.IndexOf('>') > 0) name = name.Substring(name.IndexOf('>') + 1);
                value = i == 0 ? GetRowValue(value, name) : GetMember(value, name);
            }
            return value;
        }

        private object GetRowValue(object row, string name)
        {
            PropertyDescriptor descriptor;
            if (!_descriptors.TryGetValue(name, out descriptor))
            {
                descriptor = _properties?.Find(name, false) ?? _properties?.Find(name, true);
                _descriptors[name] = descriptor;
            }
            // The row's own member wins over a descriptor of another class of the same name.
            if (descriptor != null && (descriptor.ComponentType == null || descriptor.ComponentType.IsInstanceOfType(row) || FindMember(row.GetType(), name) == null))
                return ReadDescriptor(descriptor, row);
            return GetMember(row, name);
        }

        private static object ReadDescriptor(PropertyDescriptor descriptor, object row)
        {
            try
            {
                return descriptor.GetValue(row);
            }
            catch (TargetInvocationException ex) when (ex.InnerException != null)
            {
                ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                throw;
            }
        }

        private static MemberInfo FindMember(Type type, string name)
        {
            const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance;
            return (MemberInfo)type.GetProperty(name, flags) ?? type.GetField(name, flags)
                ?? (MemberInfo)type.GetProperty(name, flags | BindingFlags.IgnoreCase) ?? type.GetField(name, flags | BindingFlags.IgnoreCase);
        }

        private static object GetMember(object obj, string name)
        {
            var member = FindMember(obj.GetType(), name);
            if (member == null)
                throw new InvalidOperationException("The property '" + name + "' is not found in " + obj.GetType() + ".");
            try
            {
                return member is PropertyInfo ? ((PropertyInfo)member).GetValue(obj, null) : ((FieldInfo)member).GetValue(obj);
            }
            catch (TargetInvocationException ex) when (ex.InnerException != null)
            {
                ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                throw;
            }
        }

        #endregion

        #region Comparing values

        /// <summary>Orders values as the criteria compare them: null first, numbers by value, text by culture.</summary>
        internal static readonly IComparer<object> ValueComparer = Comparer<object>.Create(CompareValues);

        private static bool ToBoolean(object value)
        {
            if (value == null) return false;
            if (value is bool) return (bool)value;
            return Convert.ToBoolean(value, CultureInfo.InvariantCulture);
        }

        private static object Compare(object left, object right, BinaryOperatorType type)
        {
            switch (type)
            {
                case BinaryOperatorType.Equal: return ValuesEqual(left, right);
                case BinaryOperatorType.NotEqual: return !ValuesEqual(left, right);
            }
            if (left == null || right == null) return false;
            int result = CompareValues(left, right);
            switch (type)
            {
                case BinaryOperatorType.Greater: return result > 0;
                case BinaryOperatorType.Less: return result < 0;
                case BinaryOperatorType.LessOrEqual: return result <= 0;
                default: return result >= 0;
            }
        }

        private static bool IsNumber(object value)
        {
            return value is int || value is long || value is short || value is byte || value is sbyte || value is uint || value is ulong
                || value is ushort || value is decimal || value is double || value is float || value is Enum;
        }

        private static bool IsReal(object value)
        {
            return value is double || value is float;
        }

        private static bool ValuesEqual(object left, object right)
        {
            if (left == null || right == null) return left == null && right == null;
            if (left is string && right is string) return string.Equals((string)left, (string)right, StringComparison.Ordinal);
            if (left is Enum && right is string) return left.ToString() == (string)right;
            if (right is Enum && left is string) return right.ToString() == (string)left;
            return CompareValues(left, right) == 0;
        }

        internal static int CompareValues(object left, object right)
        {
            if (left == null || right == null) return left == null ? (right == null ? 0 : -1) : 1;
            if (left is bool && IsNumber(right)) left = (bool)left ? 1 : 0;
            if (right is bool && IsNumber(left)) right = (bool)right ? 1 : 0;
            if (IsNumber(left) && IsNumber(right))
            {
                if (IsReal(left) || IsReal(right)) return Convert.ToDouble(left, CultureInfo.InvariantCulture).CompareTo(Convert.ToDouble(right, CultureInfo.InvariantCulture));
                return Convert.ToDecimal(left, CultureInfo.InvariantCulture).CompareTo(Convert.ToDecimal(right, CultureInfo.InvariantCulture));
            }
            if (left is string && right is string) return string.Compare((string)left, (string)right, StringComparison.CurrentCulture);
            if (left.GetType() == right.GetType() && left is IComparable) return ((IComparable)left).CompareTo(right);
            try
            {
                var converted = Convert.ChangeType(right, left.GetType(), CultureInfo.InvariantCulture);
                if (left is IComparable) return ((IComparable)left).CompareTo(converted);
            }
            catch (Exception ex) when (ex is InvalidCastException || ex is FormatException || ex is OverflowException)
            {
            }
            return string.Compare(Convert.ToString(left, CultureInfo.InvariantCulture), Convert.ToString(right, CultureInfo.InvariantCulture), StringComparison.CurrentCulture);
        }

        #endregion
    }
}
