using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace WindowsClientApi.UtilityClasses.Json
{
    /// <summary>
    /// Reads JSON text (RFC 8259) into JsonBase values.
    /// </summary>
    internal class JsonParser
    {
        private readonly string text;
        private int position;

        private JsonParser(string text)
        {
            this.text = text;
        }

        /// <summary>
        /// Null when the text is not one JSON value.
        /// </summary>
        public static JsonBase TryParse(string text)
        {
            var parser = new JsonParser(text);
            try
            {
                var value = parser.ReadValue();
                parser.SkipWhiteSpace();
                return parser.position == text.Length ? value : null;
            }
            catch (FormatException)
            {
                return null;
            }
        }

        private JsonBase ReadValue()
        {
            SkipWhiteSpace();
            switch (Peek())
            {
                case '{': return ReadObject();
                case '[': return ReadArray();
                case '"': return new JsonString(ReadString());
                case 't': Expect("true"); return new JsonBoolean(true);
                case 'f': Expect("false"); return new JsonBoolean(false);
                case 'n': Expect("null"); return new JsonNull();
                default: return ReadNumber();
            }
        }

        private JsonBase ReadObject()
        {
            var dict = new JsonDict();
            position++;
            SkipWhiteSpace();
            if (Peek() == '}')
            {
                position++;
                return dict;
            }

            while (true)
            {
                SkipWhiteSpace();
                if (Peek() != '"')
                {
                    throw new FormatException();
                }

                var key = ReadString();
                SkipWhiteSpace();
                Expect(":");
                if (!dict.TryAdd(key, ReadValue()))
                {
                    throw new FormatException();
                }

                SkipWhiteSpace();
                var c = Next();
                if (c == '}')
                {
                    return dict;
                }

                if (c != ',')
                {
                    throw new FormatException();
                }
            }
        }

        private JsonBase ReadArray()
        {
            var items = new List<JsonBase>();
            position++;
            SkipWhiteSpace();
            if (Peek() == ']')
            {
                position++;
                return new JsonArray(items);
            }

            while (true)
            {
                items.Add(ReadValue());
                SkipWhiteSpace();
                var c = Next();
                if (c == ']')
                {
                    return new JsonArray(items);
                }

                if (c != ',')
                {
                    throw new FormatException();
                }
            }
        }

        private string ReadString()
        {
            position++;
            var builder = new StringBuilder();
            while (true)
            {
                var c = Next();
                if (c == '"')
                {
                    return builder.ToString();
                }

                if (c < ' ')
                {
                    throw new FormatException();
                }

                if (c != '\\')
                {
                    builder.Append(c);
                    continue;
                }

                c = Next();
                switch (c)
                {
                    case '"': case '\\': case '/': builder.Append(c); break;
                    case 'b': builder.Append('\b'); break;
                    case 'f': builder.Append('\f'); break;
                    case 'n': builder.Append('\n'); break;
                    case 'r': builder.Append('\r'); break;
                    case 't': builder.Append('\t'); break;
                    case 'u':
                        if (position + 4 > text.Length)
                        {
                            throw new FormatException();
                        }

                        builder.Append((char)int.Parse(text.Substring(position, 4), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture));
                        position += 4;
                        break;
                    default: throw new FormatException();
                }
            }
        }

        private JsonBase ReadNumber()
        {
            var start = position;
            if (Peek() == '-')
            {
                position++;
            }

            var digits = position;
            while (position < text.Length && char.IsDigit(text[position]))
            {
                position++;
            }

            if (position == digits || (text[digits] == '0' && position - digits > 1))
            {
                throw new FormatException();
            }

            var integer = true;
            if (position < text.Length && text[position] == '.')
            {
                integer = false;
                position++;
                SkipDigits();
            }

            if (position < text.Length && (text[position] == 'e' || text[position] == 'E'))
            {
                integer = false;
                position++;
                if (position < text.Length && (text[position] == '+' || text[position] == '-'))
                {
                    position++;
                }

                SkipDigits();
            }

            var number = text.Substring(start, position - start);
            if (integer && long.TryParse(number, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out var value))
            {
                return new JsonInt(value);
            }

            return new JsonDouble(double.Parse(number, NumberStyles.Float, CultureInfo.InvariantCulture));
        }

        private void SkipDigits()
        {
            var start = position;
            while (position < text.Length && char.IsDigit(text[position]))
            {
                position++;
            }

            if (position == start)
            {
                throw new FormatException();
            }
        }

        private void Expect(string word)
        {
            if (string.CompareOrdinal(text, position, word, 0, word.Length) != 0)
            {
                throw new FormatException();
            }

            position += word.Length;
        }

        private void SkipWhiteSpace()
        {
            while (position < text.Length && (text[position] == ' ' || text[position] == '\t' || text[position] == '\n' || text[position] == '\r'))
            {
                position++;
            }
        }

        private char Peek()
        {
            if (position >= text.Length)
            {
                throw new FormatException();
            }

            return text[position];
        }

        private char Next()
        {
            var c = Peek();
            position++;
            return c;
        }
    }
}
