// Stand-in for DevExpress.Data.Filtering (the criteria text parser), written from the criteria strings
// of the callers in this repository; the real library is not served by any registry here.
// Grammar: or := and (("or"|"||") and)* ; and := not (("and"|"&&") not)* ; not := ("not"|"!") not | cmp ;
// cmp := primary [("="|"=="|"<>"|"!="|"<"|">"|"<="|">=") primary | "like" primary | "in" "(" list ")" | "is" ["not"] "null"] ;
// primary := "(" [or] ")" | "[" name "]" [".Count"] | name ["(" args ")"] | 'text' | number | #date# | ? | True | False | null.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace DevExpress.Data.Filtering
{
    internal sealed class CriteriaParser
    {
        private enum Kind { End, Name, Property, String, Number, Date, Parameter, Symbol }

        private struct Token
        {
            public Kind Kind;
            public string Text;
            public object Value;
            public int Position;
        }

        private readonly string _text;
        private readonly object[] _parameters;
        private readonly List<Token> _tokens = new List<Token>();
        private int _index, _parameterIndex;

        private CriteriaParser(string text, object[] parameters)
        {
            _text = text;
            _parameters = parameters;
            Tokenize();
        }

        public static CriteriaOperator Parse(string text, object[] parameters)
        {
            if (string.IsNullOrWhiteSpace(text)) return null;
            var parser = new CriteriaParser(text, parameters);
            var result = parser.ParseOr();
            if (parser.Current.Kind != Kind.End) throw parser.Error("Unexpected '" + parser.Current.Text + "'");
            return result;
        }

        #region Tokens

        private void Tokenize()
        {
            int i = 0;
            while (true)
            {
                while (i < _text.Length && char.IsWhiteSpace(_text[i])) i++;
                if (i >= _text.Length) break;
                char c = _text[i];
                int start = i;
                if (c == '[')
                {
                    int end = _text.IndexOf(']', i);
                    if (end < 0) throw Error("Missing ']'", i);
                    Add(Kind.Property, _text.Substring(i + 1, end - i - 1), null, start);
                    i = end + 1;
                }
                else if (c == '\'')
                {
                    var value = new StringBuilder();
                    i++;
                    while (true)
                    {
                        if (i >= _text.Length) throw Error("Missing closing quote", start);
                        if (_text[i] == '\'')
                        {
                            if (i + 1 < _text.Length && _text[i + 1] == '\'') { value.Append('\''); i += 2; continue; }
                            i++;
                            break;
                        }
                        value.Append(_text[i++]);
                    }
                    Add(Kind.String, value.ToString(), value.ToString(), start);
                }
                else if (c == '#')
                {
                    int end = _text.IndexOf('#', i + 1);
                    if (end < 0) throw Error("Missing closing '#'", i);
                    var date = DateTime.Parse(_text.Substring(i + 1, end - i - 1), CultureInfo.InvariantCulture);
                    Add(Kind.Date, _text.Substring(i, end - i + 1), date, start);
                    i = end + 1;
                }
                else if (c == '{')
                {
                    int end = _text.IndexOf('}', i);
                    if (end < 0) throw Error("Missing '}'", i);
                    Add(Kind.Number, _text.Substring(i, end - i + 1), Guid.Parse(_text.Substring(i + 1, end - i - 1)), start);
                    i = end + 1;
                }
                else if (char.IsDigit(c) || c == '.' && i + 1 < _text.Length && char.IsDigit(_text[i + 1]))
                {
                    i = ReadNumber(i);
                }
                else if (char.IsLetter(c) || c == '_' || c == '<' && i + 1 < _text.Length && char.IsLetter(_text[i + 1]) && _text.IndexOf('>', i) > i)
                {
                    // Bare names: letters, digits, '_', '.', and a leading "<Type>".
                    if (c == '<') i = _text.IndexOf('>', i) + 1;
                    while (i < _text.Length && (char.IsLetterOrDigit(_text[i]) || _text[i] == '_' || _text[i] == '.')) i++;
                    Add(Kind.Name, _text.Substring(start, i - start), null, start);
                }
                else if (c == '?')
                {
                    Add(Kind.Parameter, "?", null, start);
                    i++;
                }
                else
                {
                    // Only the listed one- and two-character symbols become tokens. So '+', '*',
                    // '/' and '%' throw a FormatException here, and '-' works only directly before
                    // a number. The DevExpress criteria parser also accepts arithmetic such as [A]
                    // + [B] or [A] - [B].
                    string two = i + 1 < _text.Length ? _text.Substring(i, 2) : null;
                    if (two == "<=" || two == ">=" || two == "<>" || two == "!=" || two == "==" || two == "&&" || two == "||")
                    {
                        Add(Kind.Symbol, two, null, start);
                        i += 2;
                    }
                    else if ("=<>!(),.-".IndexOf(c) >= 0)
                    {
                        Add(Kind.Symbol, c.ToString(), null, start);
                        i++;
                    }
                    else throw Error("Unexpected character '" + c + "'", i);
                }
            }
            Add(Kind.End, "end of text", null, _text.Length);
        }

        private int ReadNumber(int i)
        {
            int start = i;
            bool real = false;
            while (i < _text.Length && char.IsDigit(_text[i])) i++;
            if (i < _text.Length && _text[i] == '.' && i + 1 < _text.Length && char.IsDigit(_text[i + 1]))
            {
                real = true;
                i++;
                while (i < _text.Length && char.IsDigit(_text[i])) i++;
            }
            if (i < _text.Length && (_text[i] == 'e' || _text[i] == 'E'))
            {
                int j = i + 1;
                if (j < _text.Length && (_text[j] == '+' || _text[j] == '-')) j++;
                if (j < _text.Length && char.IsDigit(_text[j]))
                {
                    real = true;
                    i = j;
                    while (i < _text.Length && char.IsDigit(_text[i])) i++;
                }
            }
            string digits = _text.Substring(start, i - start);
            char suffix = i < _text.Length ? char.ToLowerInvariant(_text[i]) : '\0';
            object value;
            var inv = CultureInfo.InvariantCulture;
            switch (suffix)
            {
                case 'l': value = long.Parse(digits, inv); i++; break;
                case 'm': value = decimal.Parse(digits, NumberStyles.Float, inv); i++; break;
                case 'f': value = float.Parse(digits, NumberStyles.Float, inv); i++; break;
                case 'd': value = double.Parse(digits, NumberStyles.Float, inv); i++; break;
                default:
                    int small;
                    long large;
                    if (real) value = double.Parse(digits, NumberStyles.Float, inv);
                    else if (int.TryParse(digits, NumberStyles.None, inv, out small)) value = small;
                    else if (long.TryParse(digits, NumberStyles.None, inv, out large)) value = large;
                    else value = decimal.Parse(digits, inv);
                    break;
            }
            Add(Kind.Number, _text.Substring(start, i - start), value, start);
            return i;
        }

        private void Add(Kind kind, string text, object value, int position)
        {
            _tokens.Add(new Token { Kind = kind, Text = text, Value = value, Position = position });
        }

        private Token Current { get { return _tokens[_index]; } }

        private Token Next { get { return _tokens[Math.Min(_index + 1, _tokens.Count - 1)]; } }

        private bool IsWord(Token token, string word)
        {
            return token.Kind == Kind.Name && string.Equals(token.Text, word, StringComparison.OrdinalIgnoreCase);
        }

        private bool AcceptWord(string word)
        {
            if (!IsWord(Current, word)) return false;
            _index++;
            return true;
        }

        private bool AcceptSymbol(string symbol)
        {
            if (Current.Kind != Kind.Symbol || Current.Text != symbol) return false;
            _index++;
            return true;
        }

        private void ExpectSymbol(string symbol)
        {
            if (!AcceptSymbol(symbol)) throw Error("'" + symbol + "' expected instead of '" + Current.Text + "'");
        }

        /// <summary>
        /// Parse errors come out as FormatException here, while the DevExpress parser throws its
        /// own CriteriaParserException. A catch written for that type does not see these errors.
        /// </summary>
        private FormatException Error(string message, int? position = null)
        {
            return new FormatException(string.Format("Criteria parse error at {0}: {1} in \"{2}\"",
                position ?? (_tokens.Count > 0 ? Current.Position : 0), message, _text));
        }

        #endregion

        #region Grammar

        private CriteriaOperator ParseOr()
        {
            var operands = new List<CriteriaOperator> { ParseAnd() };
            while (AcceptWord("or") || AcceptSymbol("||")) operands.Add(ParseAnd());
            return Group(GroupOperatorType.Or, operands);
        }

        private CriteriaOperator ParseAnd()
        {
            var operands = new List<CriteriaOperator> { ParseNot() };
            while (AcceptWord("and") || AcceptSymbol("&&")) operands.Add(ParseNot());
            return Group(GroupOperatorType.And, operands);
        }

        /// <summary>Empty parts "()" drop out of a group.</summary>
        private static CriteriaOperator Group(GroupOperatorType type, List<CriteriaOperator> operands)
        {
            return operands.Count == 1 ? operands[0] : GroupOperator.Combine(type, operands);
        }

        private CriteriaOperator ParseNot()
        {
            if (AcceptWord("not") || AcceptSymbol("!")) return new UnaryOperator(ParseNot());
            return ParseComparison();
        }

        private CriteriaOperator ParseComparison()
        {
            var left = ParsePrimary();
            if (Current.Kind == Kind.Symbol)
            {
                BinaryOperatorType? type = null;
                switch (Current.Text)
                {
                    case "=": case "==": type = BinaryOperatorType.Equal; break;
                    case "<>": case "!=": type = BinaryOperatorType.NotEqual; break;
                    case "<": type = BinaryOperatorType.Less; break;
                    case ">": type = BinaryOperatorType.Greater; break;
                    case "<=": type = BinaryOperatorType.LessOrEqual; break;
                    case ">=": type = BinaryOperatorType.GreaterOrEqual; break;
                }
                if (type != null)
                {
                    _index++;
                    return new BinaryOperator(left, ParsePrimary(), type.Value);
                }
            }
            if (AcceptWord("like")) return new FunctionOperator("Like", left, ParsePrimary());
            if (AcceptWord("in"))
            {
                ExpectSymbol("(");
                var values = new List<CriteriaOperator>();
                if (!AcceptSymbol(")"))
                {
                    do values.Add(ParsePrimary()); while (AcceptSymbol(","));
                    ExpectSymbol(")");
                }
                return new InOperator(left, values);
            }
            if (AcceptWord("is"))
            {
                bool not = AcceptWord("not");
                if (!AcceptWord("null")) throw Error("'null' expected");
                // Here "[A] is null" becomes an IsNull function call. DevExpress builds a
                // UnaryOperator of type IsNull for this form, so code that checks the node type
                // sees a different tree.
                var isNull = new FunctionOperator("IsNull", left);
                return not ? (CriteriaOperator)new UnaryOperator(isNull) : isNull;
            }
            return left;
        }

        private CriteriaOperator ParsePrimary()
        {
            var token = Current;
            switch (token.Kind)
            {
                case Kind.Symbol:
                    if (AcceptSymbol("("))
                    {
                        if (AcceptSymbol(")")) return null;
                        var inner = ParseOr();
                        ExpectSymbol(")");
                        return inner;
                    }
                    if (token.Text == "-" && Next.Kind == Kind.Number)
                    {
                        var number = Next.Value;
                        _index += 2;
                        return new OperandValue(Negate(number));
                    }
                    break;
                case Kind.Property:
                    _index++;
                    var property = new OperandProperty(token.Text);
                    if (Current.Kind == Kind.Symbol && Current.Text == "." && IsWord(Next, "Count"))
                    {
                        _index += 2;
                        return new AggregateOperand(property);
                    }
                    return property;
                case Kind.String:
                case Kind.Number:
                case Kind.Date:
                    _index++;
                    return new OperandValue(token.Value);
                case Kind.Parameter:
                    _index++;
                    return new OperandValue(_parameterIndex < _parameters.Length ? _parameters[_parameterIndex++] : null);
                case Kind.Name:
                    _index++;
                    if (IsWord(token, "true")) return new OperandValue(true);
                    if (IsWord(token, "false")) return new OperandValue(false);
                    if (IsWord(token, "null")) return new OperandValue(null);
                    if (AcceptSymbol("("))
                    {
                        var arguments = new List<CriteriaOperator>();
                        if (!AcceptSymbol(")"))
                        {
                            do arguments.Add(ParseOr()); while (AcceptSymbol(","));
                            ExpectSymbol(")");
                        }
                        return new FunctionOperator(FunctionName(token.Text), arguments.ToArray());
                    }
                    return new OperandProperty(token.Text);
            }
            throw Error("Operand expected instead of '" + token.Text + "'");
        }

        private static string FunctionName(string name)
        {
            if (string.Equals(name, "isnull", StringComparison.OrdinalIgnoreCase)) return "IsNull";
            if (string.Equals(name, "like", StringComparison.OrdinalIgnoreCase)) return "Like";
            return name;
        }

        private static object Negate(object value)
        {
            switch (value)
            {
                case int i: return -i;
                case long l: return -l;
                case decimal m: return -m;
                case float f: return -f;
                case double d: return -d;
                default: throw new FormatException("'-' before " + value);
            }
        }

        #endregion
    }
}
