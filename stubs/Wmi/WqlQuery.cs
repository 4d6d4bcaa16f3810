// Stand-in for Windows WMI (System.Management) : the WQL subset the stand-in runs over its data files
// (SELECT * | props FROM Class [WHERE cond {AND|OR cond}]; see WmiRepository.cs).
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace System.Management
{
    internal class WqlQuery
    {
        public string ClassName;
        public List<string> Properties = new List<string>();   // empty = *
        private List<List<Condition>> _orOfAnds = new List<List<Condition>>();

        private class Condition
        {
            public string Property;
            public string Operator;
            public string Literal;       // null = NULL
            public bool IsString;
        }

        public static WqlQuery Parse(string wql)
        {
            List<string> tokens = Tokenize(wql);
            WqlQuery q = new WqlQuery();
            int i = 0;
            Expect(tokens, ref i, "SELECT", wql);
            while (i < tokens.Count && !tokens[i].Equals("FROM", StringComparison.OrdinalIgnoreCase))
            {
                if (tokens[i] != "," && tokens[i] != "*")
                {
                    q.Properties.Add(tokens[i]);
                }
                i++;
            }
            Expect(tokens, ref i, "FROM", wql);
            if (i >= tokens.Count)
            {
                throw new ManagementException(ManagementStatus.InvalidQuery, "Invalid query " + wql);
            }
            q.ClassName = tokens[i++];
            if (i < tokens.Count)
            {
                Expect(tokens, ref i, "WHERE", wql);
                List<Condition> ands = new List<Condition>();
                q._orOfAnds.Add(ands);
                // In this stub the WHERE clause takes only flat conditions joined by AND and OR,
                // with AND grouping tighter. Parentheses and NOT are not recognized here, while
                // WMI's WQL accepts both.
                while (i < tokens.Count)
                {
                    ands.Add(ParseCondition(tokens, ref i, wql));
                    if (i < tokens.Count)
                    {
                        string conj = tokens[i++].ToUpperInvariant();
                        if (conj == "OR")
                        {
                            ands = new List<Condition>();
                            q._orOfAnds.Add(ands);
                        }
                        else if (conj != "AND")
                        {
                            throw new ManagementException(ManagementStatus.InvalidQuery, "Invalid query " + wql);
                        }
                    }
                }
            }
            return q;
        }

        public bool Matches(WmiInstanceData data)
        {
            if (_orOfAnds.Count == 0)
            {
                return true;
            }
            foreach (List<Condition> ands in _orOfAnds)
            {
                bool all = true;
                foreach (Condition c in ands)
                {
                    if (!Test(c, data.Contains(c.Property) ? data.Get(c.Property) : null))
                    {
                        all = false;
                        break;
                    }
                }
                if (all)
                {
                    return true;
                }
            }
            return false;
        }

        private static bool Test(Condition c, object value)
        {
            if (c.Operator == "IS")
            {
                return value == null;
            }
            if (c.Operator == "ISNOT")
            {
                return value != null;
            }
            if (value == null || c.Literal == null)
            {
                return false;
            }
            if (c.Operator == "LIKE")
            {
                // In this stub only % and _ act as wildcards. A [ ] character set is escaped and
                // matched literally, whereas WMI's LIKE treats forms such as [abc], [a-z] and
                // [^abc] as character sets.
                string pattern = "^" + Regex.Escape(c.Literal).Replace("%", ".*").Replace("_", ".") + "$";
                return Regex.IsMatch(System.Convert.ToString(value, CultureInfo.InvariantCulture), pattern, RegexOptions.IgnoreCase);
            }
            int cmp;
            if (value is bool)
            {
                cmp = ((bool)value).CompareTo(c.Literal.Equals("TRUE", StringComparison.OrdinalIgnoreCase) || c.Literal == "1");
            }
            else if (!c.IsString && !(value is string))
            {
                cmp = System.Convert.ToDecimal(value, CultureInfo.InvariantCulture).CompareTo(decimal.Parse(c.Literal, CultureInfo.InvariantCulture));
            }
            else
            {
                cmp = string.Compare(System.Convert.ToString(value, CultureInfo.InvariantCulture), c.Literal, StringComparison.OrdinalIgnoreCase);
            }
            // An operator outside this list, ISA among them, reaches the final return false and so
            // matches nothing in this stub. In WMI, ISA tests whether an object belongs to a
            // class.
            switch (c.Operator)
            {
                case "=": return cmp == 0;
                case "!=": case "<>": return cmp != 0;
                case "<": return cmp < 0;
                case ">": return cmp > 0;
                case "<=": return cmp <= 0;
                case ">=": return cmp >= 0;
            }
            return false;
        }

        private static Condition ParseCondition(List<string> tokens, ref int i, string wql)
        {
            if (i + 2 > tokens.Count)
            {
                throw new ManagementException(ManagementStatus.InvalidQuery, "Invalid query " + wql);
            }
            Condition c = new Condition();
            c.Property = tokens[i++];
            string op = tokens[i++].ToUpperInvariant();
            if (op == "IS")
            {
                if (i < tokens.Count && tokens[i].Equals("NOT", StringComparison.OrdinalIgnoreCase))
                {
                    op = "ISNOT";
                    i++;
                }
                Expect(tokens, ref i, "NULL", wql);
                c.Operator = op;
                return c;
            }
            if (i >= tokens.Count)
            {
                throw new ManagementException(ManagementStatus.InvalidQuery, "Invalid query " + wql);
            }
            c.Operator = op;
            string lit = tokens[i++];
            if (lit.StartsWith("\u0001"))
            {
                c.Literal = lit.Substring(1);
                c.IsString = true;
            }
            else if (!lit.Equals("NULL", StringComparison.OrdinalIgnoreCase))
            {
                c.Literal = lit;
            }
            return c;
        }

        private static void Expect(List<string> tokens, ref int i, string word, string wql)
        {
            if (i >= tokens.Count || !tokens[i].Equals(word, StringComparison.OrdinalIgnoreCase))
            {
                throw new ManagementException(ManagementStatus.InvalidQuery, "Invalid query " + wql);
            }
            i++;
        }

        /// <summary>
        /// Words, operators and quoted strings (a string token is marked with a leading \u0001).
        /// </summary>
        private static List<string> Tokenize(string wql)
        {
            List<string> tokens = new List<string>();
            int i = 0;
            while (i < wql.Length)
            {
                char ch = wql[i];
                if (char.IsWhiteSpace(ch))
                {
                    i++;
                }
                else if (ch == '\'' || ch == '"')
                {
                    StringBuilder sb = new StringBuilder();
                    i++;
                    while (i < wql.Length && wql[i] != ch)
                    {
                        if (wql[i] == '\\' && i + 1 < wql.Length)
                        {
                            i++;
                        }
                        sb.Append(wql[i++]);
                    }
                    i++;
                    tokens.Add("\u0001" + sb.ToString());
                }
                else if ("=<>!".IndexOf(ch) >= 0)
                {
                    int start = i++;
                    while (i < wql.Length && "=<>".IndexOf(wql[i]) >= 0)
                    {
                        i++;
                    }
                    tokens.Add(wql.Substring(start, i - start));
                }
                else if (ch == ',' || ch == '*')
                {
                    tokens.Add(ch.ToString());
                    i++;
                }
                else
                {
                    int start = i;
                    while (i < wql.Length && !char.IsWhiteSpace(wql[i]) && "=<>!,'\"".IndexOf(wql[i]) < 0)
                    {
                        i++;
                    }
                    tokens.Add(wql.Substring(start, i - start));
                }
            }
            return tokens;
        }
    }
}
