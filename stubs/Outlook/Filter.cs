// Stand-in for the host's object model: the filter language of Items.Restrict, e.g.
// ([SenderEmailAddress]="a@x.example" OR [SenderEmailAddress]="b@y.example") AND [SentOn] > "11/30/2025 10:00 AM".
// Terms compare an item property with a quoted value (= <> < > <= >=), joined by AND, OR, NOT and parentheses.
// Dates are read in the current culture; text compares without case. Items lacking the property, or with
// an unset date, do not match.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

namespace Microsoft.Office.Interop.Outlook
{
    internal class Filter
    {
        private static readonly Regex Token = new Regex(@"\s*(\(|\)|\[[^\]]*\]|""[^""]*""|'[^']*'|<>|<=|>=|=|<|>|[^\s()\[\]""'<>=]+)\s*");
        private static readonly string[] Operators = { "=", "<>", "<", ">", "<=", ">=" };
        private readonly List<string> _tokens = new List<string>();
        private int _pos;

        internal static Predicate<object> Parse(string text)
        {
            var filter = new Filter();
            int end = 0;
            for (Match m = Token.Match(text); m.Success && m.Index == end; m = m.NextMatch())
            {
                filter._tokens.Add(m.Groups[1].Value);
                end += m.Length;
            }
            Predicate<object> result = end == text.Length ? filter.Or() : null;
            if (result == null || filter._pos != filter._tokens.Count)
            {
                throw new COMException("Cannot parse condition. Error at \"" + text + "\".");
            }
            return result;
        }

        private bool Accept(string word)
        {
            if (_pos < _tokens.Count && string.Equals(_tokens[_pos], word, StringComparison.OrdinalIgnoreCase))
            {
                _pos++;
                return true;
            }
            return false;
        }

        private string Next()
        {
            if (_pos >= _tokens.Count)
            {
                throw new COMException("Cannot parse condition: it ends too early.");
            }
            return _tokens[_pos++];
        }

        private Predicate<object> Or()
        {
            Predicate<object> left = And();
            while (Accept("OR"))
            {
                Predicate<object> a = left, b = And();
                left = item => a(item) || b(item);
            }
            return left;
        }

        private Predicate<object> And()
        {
            Predicate<object> left = Not();
            while (Accept("AND"))
            {
                Predicate<object> a = left, b = Not();
                left = item => a(item) && b(item);
            }
            return left;
        }

        private Predicate<object> Not()
        {
            if (Accept("NOT"))
            {
                Predicate<object> inner = Not();
                return item => !inner(item);
            }
            if (Accept("("))
            {
                Predicate<object> inner = Or();
                if (!Accept(")"))
                {
                    throw new COMException("Cannot parse condition: \")\" expected.");
                }
                return inner;
            }
            string name = Next(), op = Next(), value = Next();
            // Every value must be quoted in this stub, so a term such as [UnRead] = True, which
            // the host accepts, throws.
            if (!name.StartsWith("[") || Array.IndexOf(Operators, op) < 0 || value.Length < 2 || (value[0] != '"' && value[0] != '\''))
            {
                throw new COMException("Cannot parse condition near \"" + name + " " + op + " " + value + "\".");
            }
            name = name.Substring(1, name.Length - 2);
            value = value.Substring(1, value.Length - 2);
            return item => Compare(item, name, value, op);
        }

        private static bool Compare(object item, string name, string value, string op)
        {
            PropertyInfo property = item.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
            if (property == null)
            {
                return false;
            }
            object actual = property.GetValue(item, null);
            int order;
            if (actual is DateTime)
            {
                if ((DateTime)actual == OutlookItem.Unset)
                {
                    return false;
                }
                order = ((DateTime)actual).CompareTo(DateTime.Parse(value, CultureInfo.CurrentCulture));
            }
            else
            {
                order = string.Compare(Convert.ToString(actual, CultureInfo.CurrentCulture), value, StringComparison.CurrentCultureIgnoreCase);
            }
            switch (op)
            {
                case "=":
                    return order == 0;
                case "<>":
                    return order != 0;
                case "<":
                    return order < 0;
                case ">":
                    return order > 0;
                case "<=":
                    return order <= 0;
                default:
                    return order >= 0;
            }
        }
    }
}
