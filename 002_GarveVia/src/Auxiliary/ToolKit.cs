using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace GarveVia.Auxiliary
{
    public class ToolKit
    {
        /// <summary>
        /// Reads LISP text: a list gives List&lt;object&gt;, an integer int, a real double, quoted text
        /// string and any other word its text. For example "((57 \"1.2\"))" gives a list holding the
        /// list 57, "1.2".
        /// </summary>
        public static object ParseStringToList(string text)
        {
            int position = 0;
            return ReadDatum(text, ref position);
        }

        private static object ReadDatum(string text, ref int position)
        {
            while (position < text.Length && char.IsWhiteSpace(text[position]))
                position++;
            if (position >= text.Length)
                return null;

            if (text[position] == '(')
            {
                position++;
                var list = new List<object>();
                while (true)
                {
                    while (position < text.Length && char.IsWhiteSpace(text[position]))
                        position++;
                    if (position >= text.Length || text[position] == ')')
                    {
                        position++;
                        return list;
                    }
                    list.Add(ReadDatum(text, ref position));
                }
            }

            if (text[position] == '"')
            {
                var sb = new StringBuilder();
                for (position++; position < text.Length && text[position] != '"'; position++)
                {
                    if (text[position] == '\\' && position + 1 < text.Length)
                        position++;
                    sb.Append(text[position]);
                }
                position++;
                return sb.ToString();
            }

            int start = position;
            while (position < text.Length && !char.IsWhiteSpace(text[position]) && text[position] != '(' && text[position] != ')')
                position++;
            string word = text.Substring(start, position - start);
            if (int.TryParse(word, NumberStyles.Integer, CultureInfo.InvariantCulture, out int integer))
                return integer;
            if (double.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out double real))
                return real;
            return word;
        }

        /// <summary>
        /// Writes a list as LISP text, text quoted and nested lists in parentheses.
        /// </summary>
        public static string ToLispString(IEnumerable list)
        {
            var items = list.Cast<object>().Select(item =>
                item is string text ? "\"" + text.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\""
                : item is IEnumerable inner ? ToLispString(inner)
                : Convert.ToString(item, CultureInfo.InvariantCulture));
            return "(" + string.Join(" ", items) + ")";
        }

        /// <summary>
        /// Negative when the first version is older, 0 when equal, positive when newer; a missing
        /// version counts as older. Parts are compared as numbers, "1.10" being newer than "1.9".
        /// </summary>
        public static int CompareVersions(string version1, string version2)
        {
            if (string.IsNullOrEmpty(version1) || string.IsNullOrEmpty(version2))
                return (string.IsNullOrEmpty(version1) ? -1 : 0) + (string.IsNullOrEmpty(version2) ? 1 : 0);

            string[] parts1 = version1.Split('.');
            string[] parts2 = version2.Split('.');
            for (int i = 0; i < Math.Max(parts1.Length, parts2.Length); i++)
            {
                int part1 = i < parts1.Length && int.TryParse(parts1[i], out int p1) ? p1 : 0;
                int part2 = i < parts2.Length && int.TryParse(parts2[i], out int p2) ? p2 : 0;
                if (part1 != part2)
                    return part1.CompareTo(part2);
            }
            return 0;
        }

        /// <summary>
        /// Every ordered choice of length distinct items, e.g. of a, b, c with length 2: ab, ac, ba,
        /// bc, ca, cb.
        /// </summary>
        public static IEnumerable<IEnumerable<T>> GetPermutations<T>(IEnumerable<T> items, int length)
        {
            var indexed = items.Select((item, index) => new KeyValuePair<int, T>(index, item)).ToList();
            IEnumerable<IEnumerable<KeyValuePair<int, T>>> result = indexed.Select(item => new[] { item });
            for (int size = 1; size < length; size++)
                result = result.SelectMany(chosen => indexed.Where(item => !chosen.Any(c => c.Key == item.Key)), (chosen, item) => chosen.Concat(new[] { item }));
            return result.Select(chosen => chosen.Select(item => item.Value));
        }
    }
}
