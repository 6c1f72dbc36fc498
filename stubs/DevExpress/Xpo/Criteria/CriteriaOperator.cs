// Stand-in for DevExpress.Data.Filtering (criteria operators), written from the callers in this
// repository (DRAMEVAN.Reporting.Client.Desk pages and lists, PELMEDOR.Tools.Client.CoreForms); the real
// library is not served by any registry here.
// Operators are built in code or parsed from text (CriteriaOperator.Parse); ToString gives text that
// parses back to the same criteria. ExpressionEvaluator (Helpers) evaluates them against objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace DevExpress.Data.Filtering
{
    /// <summary>
    /// Only the six comparisons exist in this stub. The DevExpress enum also has arithmetic and
    /// bitwise members such as Plus, Minus, Multiply, Divide, Modulo, BitwiseAnd, BitwiseOr and
    /// BitwiseXor.
    /// </summary>
    public enum BinaryOperatorType
    {
        Equal,
        NotEqual,
        Greater,
        Less,
        LessOrEqual,
        GreaterOrEqual,
    }

    public enum GroupOperatorType
    {
        And,
        Or,
    }

    /// <summary>Aggregate functions over a collection or column ("[Collection].Count" is parsed as Count).</summary>
    public enum Aggregate
    {
        /// <summary>
        /// Exists and Single, which the DevExpress enum also offers, are not in this stub's list.
        /// </summary>
        Avg,
        Count,
        Max,
        Min,
        Sum,
    }

    /// <summary>
    /// This stub defines no operator overloads, so criteria cannot be joined with &amp;, | or ! as
    /// they can with DevExpress's CriteriaOperator. GroupOperator.Combine does the joining here.
    /// </summary>
    public abstract class CriteriaOperator
    {
        /// <summary>Parses criteria text; each '?' takes the next parameter. Empty text gives null.</summary>
        public static CriteriaOperator Parse(string criteria, params object[] parameters)
        {
            return CriteriaParser.Parse(criteria, parameters ?? new object[0]);
        }

        public override string ToString()
        {
            var text = new StringBuilder();
            Write(text);
            return text.ToString();
        }

        internal abstract void Write(StringBuilder text);

        /// <summary>Writes an operand, in parentheses when it is itself an operator.</summary>
        internal static void WriteOperand(StringBuilder text, CriteriaOperator operand)
        {
            bool wrap = operand is BinaryOperator || operand is GroupOperator || operand is UnaryOperator || operand is InOperator
                || operand is FunctionOperator && ((FunctionOperator)operand).IsLike;
            if (wrap) text.Append('(');
            if (ReferenceEquals(operand, null)) text.Append("null");
            else operand.Write(text);
            if (wrap) text.Append(')');
        }
    }

    /// <summary>A property of the evaluated object: a name, a dotted path, or "&lt;Type&gt;Name".</summary>
    public class OperandProperty : CriteriaOperator
    {
        public OperandProperty(string propertyName) { PropertyName = propertyName; }

        public string PropertyName { get; set; }

        internal override void Write(StringBuilder text)
        {
            text.Append('[').Append(PropertyName).Append(']');
        }
    }

    public class OperandValue : CriteriaOperator
    {
        public OperandValue(object value) { Value = value; }

        public object Value { get; set; }

        internal override void Write(StringBuilder text)
        {
            var value = Value;
            switch (value)
            {
                case null: text.Append("null"); break;
                case string s: text.Append('\'').Append(s.Replace("'", "''")).Append('\''); break;
                case bool b: text.Append(b ? "True" : "False"); break;
                case DateTime d: text.Append('#').Append(d.ToString("yyyy-MM-dd HH:mm:ss.fffffff", CultureInfo.InvariantCulture)).Append('#'); break;
                case Guid g: text.Append('{').Append(g.ToString("D")).Append('}'); break;
                case char c: text.Append('\'').Append(c == '\'' ? "''" : c.ToString()).Append('\''); break;
                case long l: text.Append(l.ToString(CultureInfo.InvariantCulture)).Append('L'); break;
                case decimal m: text.Append(m.ToString(CultureInfo.InvariantCulture)).Append('m'); break;
                case float f: text.Append(f.ToString("R", CultureInfo.InvariantCulture)).Append('f'); break;
                case double d:
                    var number = d.ToString("R", CultureInfo.InvariantCulture);
                    text.Append(number);
                    if (number.IndexOfAny(new[] { '.', 'E', 'e' }) < 0) text.Append(".0");
                    break;
                case Enum e: text.Append(Convert.ToInt64(e).ToString(CultureInfo.InvariantCulture)); break;
                case IFormattable n: text.Append(n.ToString(null, CultureInfo.InvariantCulture)); break;
                default: text.Append('\'').Append(value.ToString().Replace("'", "''")).Append('\''); break;
            }
        }
    }

    public sealed class BinaryOperator : CriteriaOperator
    {
        public BinaryOperator(CriteriaOperator leftOperand, CriteriaOperator rightOperand, BinaryOperatorType type)
        {
            LeftOperand = leftOperand;
            RightOperand = rightOperand;
            OperatorType = type;
        }

        public BinaryOperator(string propertyName, object value, BinaryOperatorType type)
            : this(new OperandProperty(propertyName), new OperandValue(value), type)
        {
        }

        public BinaryOperator(string propertyName, object value)
            : this(propertyName, value, BinaryOperatorType.Equal)
        {
        }

        /// <summary>
        /// These three are internal and read-only in this stub, while DevExpress exposes
        /// LeftOperand, RightOperand and OperatorType as public settable properties.
        /// </summary>
        internal CriteriaOperator LeftOperand { get; }
        internal CriteriaOperator RightOperand { get; }
        internal BinaryOperatorType OperatorType { get; }

        internal override void Write(StringBuilder text)
        {
            WriteOperand(text, LeftOperand);
            text.Append(' ').Append(Symbol(OperatorType)).Append(' ');
            WriteOperand(text, RightOperand);
        }

        private static string Symbol(BinaryOperatorType type)
        {
            switch (type)
            {
                case BinaryOperatorType.Equal: return "=";
                case BinaryOperatorType.NotEqual: return "<>";
                case BinaryOperatorType.Greater: return ">";
                case BinaryOperatorType.Less: return "<";
                case BinaryOperatorType.LessOrEqual: return "<=";
                default: return ">=";
            }
        }
    }

    /// <summary>And / Or of operands; null operands are left out.</summary>
    public sealed class GroupOperator : CriteriaOperator
    {
        public GroupOperator(GroupOperatorType type, params CriteriaOperator[] operands)
            : this(type, (IEnumerable<CriteriaOperator>)operands)
        {
        }

        public GroupOperator(GroupOperatorType type, IEnumerable<CriteriaOperator> operands)
        {
            OperatorType = type;
            Operands = (operands ?? Enumerable.Empty<CriteriaOperator>()).Where(o => !ReferenceEquals(o, null)).ToList();
        }

        internal GroupOperatorType OperatorType { get; }
        internal List<CriteriaOperator> Operands { get; }

        /// <summary>Joins the non-null operands: none gives null, one gives that operand.</summary>
        public static CriteriaOperator Combine(GroupOperatorType opType, params CriteriaOperator[] operands)
        {
            return Combine(opType, (IEnumerable<CriteriaOperator>)operands);
        }

        public static CriteriaOperator Combine(GroupOperatorType opType, IEnumerable<CriteriaOperator> operands)
        {
            var list = (operands ?? Enumerable.Empty<CriteriaOperator>()).Where(o => !ReferenceEquals(o, null)).ToList();
            if (list.Count == 0) return null;
            if (list.Count == 1) return list[0];
            return new GroupOperator(opType, list);
        }

        internal override void Write(StringBuilder text)
        {
            var shown = Operands.Where(o => !(o is GroupOperator) || ((GroupOperator)o).Operands.Count > 0).ToList();
            for (int i = 0; i < shown.Count; i++)
            {
                if (i > 0) text.Append(OperatorType == GroupOperatorType.And ? " And " : " Or ");
                if (shown[i] is GroupOperator || shown[i] is FunctionOperator && ((FunctionOperator)shown[i]).IsLike) WriteOperand(text, shown[i]);
                else shown[i].Write(text);
            }
        }
    }

    /// <summary>True when the left operand equals one of the values.</summary>
    public sealed class InOperator : CriteriaOperator
    {
        public InOperator(string propertyName, IEnumerable values)
            : this(new OperandProperty(propertyName), (values ?? new object[0]).Cast<object>().Select(v => v as CriteriaOperator ?? new OperandValue(v)))
        {
        }

        internal InOperator(CriteriaOperator leftOperand, IEnumerable<CriteriaOperator> operands)
        {
            LeftOperand = leftOperand;
            Operands = operands.ToList();
        }

        internal CriteriaOperator LeftOperand { get; }
        internal List<CriteriaOperator> Operands { get; }

        internal override void Write(StringBuilder text)
        {
            WriteOperand(text, LeftOperand);
            text.Append(" In (");
            for (int i = 0; i < Operands.Count; i++)
            {
                if (i > 0) text.Append(", ");
                WriteOperand(text, Operands[i]);
            }
            text.Append(')');
        }
    }

    /// <summary>A function of operands: Like(value, pattern) and IsNull(value[, replacement]).</summary>
    public sealed class FunctionOperator : CriteriaOperator
    {
        public FunctionOperator(string functionName, params CriteriaOperator[] operands)
        {
            FunctionName = functionName;
            Operands = operands.ToList();
        }

        internal string FunctionName { get; }
        internal List<CriteriaOperator> Operands { get; }

        internal bool IsLike { get { return string.Equals(FunctionName, "Like", StringComparison.OrdinalIgnoreCase) && Operands.Count == 2; } }

        internal override void Write(StringBuilder text)
        {
            if (IsLike)
            {
                WriteOperand(text, Operands[0]);
                text.Append(" Like ");
                WriteOperand(text, Operands[1]);
                return;
            }
            text.Append(FunctionName).Append('(');
            for (int i = 0; i < Operands.Count; i++)
            {
                if (i > 0) text.Append(", ");
                if (ReferenceEquals(Operands[i], null)) text.Append("null");
                else Operands[i].Write(text);
            }
            text.Append(')');
        }
    }

    /// <summary>Not (operand), from parsed text.</summary>
    internal sealed class UnaryOperator : CriteriaOperator
    {
        /// <summary>
        /// Supports only Not in this stub. The DevExpress UnaryOperator is public and takes a
        /// UnaryOperatorType, which also covers IsNull, Minus, Plus and BitwiseNot.
        /// </summary>
        public UnaryOperator(CriteriaOperator operand) { Operand = operand; }

        public CriteriaOperator Operand { get; }

        internal override void Write(StringBuilder text)
        {
            text.Append("Not ");
            WriteOperand(text, Operand);
        }
    }

    /// <summary>[Collection].Count, from parsed text.</summary>
    internal sealed class AggregateOperand : CriteriaOperator
    {
        /// <summary>
        /// Holds only a collection and writes its Count, with no condition. The DevExpress
        /// AggregateOperand also carries an aggregate type, a condition and an aggregated
        /// expression.
        /// </summary>
        public AggregateOperand(OperandProperty collection) { Collection = collection; }

        public OperandProperty Collection { get; }

        internal override void Write(StringBuilder text)
        {
            Collection.Write(text);
            text.Append(".Count");
        }
    }
}
