// Stand-in for DevExpress.Data.Filtering's CriteriaToWhereClauseHelper, written from its callers in
// PELMEDOR.Tools.Client.CoreForms (DataSource/Pagination: the grid's server-mode filter is sent to the
// pagination procedures as where-clause text); the real library is not served by any registry here.
// The callers take a clause string (their procedures accept no bind values), so constants are written as
// Oracle literals: text with its quotes doubled, dates through TO_DATE, numbers in invariant form.
using System;
using System.Globalization;
using System.Linq;
using System.Text;

namespace DevExpress.Data.Filtering
{
    public static class CriteriaToWhereClauseHelper
    {
        /// <summary>The criteria as an Oracle where clause (without "where"); null criteria give an empty string.</summary>
        public static string GetOracleWhere(CriteriaOperator op)
        {
            if (ReferenceEquals(op, null)) return string.Empty;
            var text = new StringBuilder();
            Write(text, op);
            return text.ToString();
        }

        private static void Write(StringBuilder text, CriteriaOperator op)
        {
            switch (op)
            {
                case OperandProperty property:
                    text.Append(property.PropertyName.Contains('>') ? property.PropertyName.Substring(property.PropertyName.IndexOf('>') + 1) : property.PropertyName);
                    break;
                case OperandValue value:
                    WriteLiteral(text, value.Value);
                    break;
                case BinaryOperator binary:
                    bool leftNull = IsNull(binary.LeftOperand), rightNull = IsNull(binary.RightOperand);
                    if ((leftNull || rightNull) && (binary.OperatorType == BinaryOperatorType.Equal || binary.OperatorType == BinaryOperatorType.NotEqual))
                    {
                        text.Append('(');
                        Write(text, leftNull ? binary.RightOperand : binary.LeftOperand);
                        text.Append(binary.OperatorType == BinaryOperatorType.Equal ? " IS NULL)" : " IS NOT NULL)");
                        break;
                    }
                    text.Append('(');
                    Write(text, binary.LeftOperand);
                    text.Append(' ').Append(Symbol(binary.OperatorType)).Append(' ');
                    Write(text, binary.RightOperand);
                    text.Append(')');
                    break;
                case GroupOperator group:
                    if (group.Operands.Count == 0)
                    {
                        text.Append("(1=1)");
                        break;
                    }
                    text.Append('(');
                    for (int i = 0; i < group.Operands.Count; i++)
                    {
                        if (i > 0) text.Append(group.OperatorType == GroupOperatorType.And ? " AND " : " OR ");
                        Write(text, group.Operands[i]);
                    }
                    text.Append(')');
                    break;
                case UnaryOperator unary:
                    text.Append("(NOT ");
                    Write(text, unary.Operand);
                    text.Append(')');
                    break;
                case InOperator inOperator:
                    if (inOperator.Operands.Count == 0)
                    {
                        text.Append("(1=0)");
                        break;
                    }
                    text.Append('(');
                    Write(text, inOperator.LeftOperand);
                    text.Append(" IN (");
                    for (int i = 0; i < inOperator.Operands.Count; i++)
                    {
                        if (i > 0) text.Append(", ");
                        Write(text, inOperator.Operands[i]);
                    }
                    text.Append("))");
                    break;
                case FunctionOperator function when function.IsLike:
                    text.Append('(');
                    Write(text, function.Operands[0]);
                    text.Append(" LIKE ");
                    Write(text, function.Operands[1]);
                    text.Append(')');
                    break;
                case FunctionOperator function when string.Equals(function.FunctionName, "IsNull", StringComparison.OrdinalIgnoreCase):
                    text.Append(function.Operands.Count == 1 ? "(" : "NVL(");
                    Write(text, function.Operands[0]);
                    if (function.Operands.Count == 1) text.Append(" IS NULL");
                    else
                    {
                        text.Append(", ");
                        Write(text, function.Operands[1]);
                    }
                    text.Append(')');
                    break;
                default:
                    // Other node kinds throw NotSupportedException here, including aggregates and
                    // any function other than Like and IsNull. The DevExpress helper translates
                    // its built-in functions into SQL.
                    throw new NotSupportedException("No where clause for " + op);
            }
        }

        private static bool IsNull(CriteriaOperator operand)
        {
            return ReferenceEquals(operand, null) || operand is OperandValue && ((OperandValue)operand).Value == null;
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

        private static void WriteLiteral(StringBuilder text, object value)
        {
            switch (value)
            {
                case null: text.Append("NULL"); break;
                case bool b: text.Append(b ? "1" : "0"); break;
                case DateTime d: text.Append("TO_DATE('").Append(d.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture)).Append("', 'YYYY-MM-DD HH24:MI:SS')"); break;
                case Enum e: text.Append(Convert.ToInt64(e).ToString(CultureInfo.InvariantCulture)); break;
                case string s: text.Append('\'').Append(s.Replace("'", "''")).Append('\''); break;
                case IFormattable n when !(value is Guid) && !(value is TimeSpan): text.Append(n.ToString(null, CultureInfo.InvariantCulture)); break;
                default: text.Append('\'').Append(value.ToString().Replace("'", "''")).Append('\''); break;
            }
        }
    }
}
