// Stand-in for Xamarin.Forms (Xamarin.Forms.Xaml): parses markup extension text "{prefix:Name a, Key=Value, Key={Nested}}".
using System;
using System.Collections.Generic;
using System.Text;

namespace Xamarin.Forms.Xaml
{
    /// <summary>One parsed markup extension. Argument values are strings or nested <see cref="MarkupExpression"/>s.</summary>
    internal sealed class MarkupExpression
    {
        public string Prefix { get; private set; }
        public string Name { get; private set; }
        public List<object> Positional { get; } = new List<object>();
        public List<KeyValuePair<string, object>> Named { get; } = new List<KeyValuePair<string, object>>();

        /// <summary>True when the attribute value is a markup extension (and not "{}"-escaped text).</summary>
        public static bool IsMarkup(string value)
        {
            if (value == null)
            {
                return false;
            }
            string trimmed = value.Trim();
            return trimmed.StartsWith("{", StringComparison.Ordinal) && !trimmed.StartsWith("{}", StringComparison.Ordinal)
                && trimmed.EndsWith("}", StringComparison.Ordinal);
        }

        /// <summary>The text of an attribute value with the "{}" escape taken off.</summary>
        public static string Unescape(string value)
        {
            return value != null && value.StartsWith("{}", StringComparison.Ordinal) ? value.Substring(2) : value;
        }

        public static MarkupExpression Parse(string text)
        {
            text = text.Trim();
            if (!text.StartsWith("{", StringComparison.Ordinal) || !text.EndsWith("}", StringComparison.Ordinal))
            {
                throw new XamlParseException("Not a markup extension: " + text);
            }
            string body = text.Substring(1, text.Length - 2).Trim();
            int end = 0;
            while (end < body.Length && !char.IsWhiteSpace(body[end]) && body[end] != ',')
            {
                end++;
            }
            string fullName = body.Substring(0, end);
            var expression = new MarkupExpression();
            int colon = fullName.IndexOf(':');
            expression.Prefix = colon < 0 ? string.Empty : fullName.Substring(0, colon);
            expression.Name = colon < 0 ? fullName : fullName.Substring(colon + 1);

            foreach (string argument in SplitTopLevel(body.Substring(end), ','))
            {
                string trimmed = argument.Trim();
                if (trimmed.Length == 0)
                {
                    continue;
                }
                int equals = IndexOfTopLevel(trimmed, '=');
                if (equals < 0)
                {
                    expression.Positional.Add(Value(trimmed));
                }
                else
                {
                    expression.Named.Add(new KeyValuePair<string, object>(trimmed.Substring(0, equals).Trim(),
                        Value(trimmed.Substring(equals + 1).Trim())));
                }
            }
            return expression;
        }

        static object Value(string text)
        {
            if (IsMarkup(text))
            {
                return Parse(text);
            }
            if (text.Length >= 2 && (text[0] == '\'' || text[0] == '"') && text[text.Length - 1] == text[0])
            {
                text = text.Substring(1, text.Length - 2);
            }
            var sb = new StringBuilder();
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] == '\\' && i + 1 < text.Length)
                {
                    i++;
                }
                sb.Append(text[i]);
            }
            return Unescape(sb.ToString());
        }

        static int IndexOfTopLevel(string text, char wanted)
        {
            int depth = 0;
            char quote = '\0';
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (c == '\\')
                {
                    i++;
                    continue;
                }
                if (quote != '\0')
                {
                    if (c == quote)
                    {
                        quote = '\0';
                    }
                    continue;
                }
                if (c == '\'' || c == '"')
                {
                    quote = c;
                }
                else if (c == '{')
                {
                    depth++;
                }
                else if (c == '}')
                {
                    depth--;
                }
                else if (c == wanted && depth == 0)
                {
                    return i;
                }
            }
            return -1;
        }

        static IEnumerable<string> SplitTopLevel(string text, char separator)
        {
            while (true)
            {
                int index = IndexOfTopLevel(text, separator);
                if (index < 0)
                {
                    yield return text;
                    yield break;
                }
                yield return text.Substring(0, index);
                text = text.Substring(index + 1);
            }
        }

        public object Get(string name, int position = -1)
        {
            foreach (KeyValuePair<string, object> pair in Named)
            {
                if (string.Equals(pair.Key, name, StringComparison.Ordinal))
                {
                    return pair.Value;
                }
            }
            return position >= 0 && position < Positional.Count ? Positional[position] : null;
        }
    }
}
