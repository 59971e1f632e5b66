/*
 * Converts a list of SectionValue to the section text used in SNAP-L payloads, and back. Write
 * joins the sections, and WriteSection escapes each value. Read splits on unescaped ';', takes the
 * code up to the first '=', then splits the rest on unescaped ','. Escapes are removed only after
 * both splits, so an escaped separator inside a value survives both.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Application.Core.Domain.Snap.Packets
{
    /// <summary>
    /// Sections as they travel in a SNAP-L payload: "code=value,value" per section (code is the
    /// SectionType number), sections separated by ';'. Inside a value a '\', ';' or ',' is
    /// preceded by '\'. A section without values is "code=".
    /// </summary>
    public static class SnapSections
    {
        private const char Escape = '\\';
        private const char SectionSeparator = ';';
        private const char ValueSeparator = ',';
        private const char CodeSeparator = '=';

        public static string Write(IEnumerable<SectionValue> sections)
        {
            return string.Join(SectionSeparator.ToString(), (sections ?? Enumerable.Empty<SectionValue>()).Select(WriteSection));
        }

        public static List<SectionValue> Read(string text)
        {
            var result = new List<SectionValue>();
            foreach (var sectionText in Split(text ?? string.Empty, SectionSeparator))
            {
                // Empty text, or a trailing or doubled ';', gives an empty piece. The piece is
                // skipped instead of being parsed as a code.
                if (sectionText.Length == 0)
                {
                    continue;
                }

                // Only the first '=' separates the code, and later '=' characters stay in the
                // values. A piece without '=' is read as a code with no values.
                var separator = sectionText.IndexOf(CodeSeparator);
                var code = separator < 0 ? sectionText : sectionText.Substring(0, separator);
                var valuesText = separator < 0 ? string.Empty : sectionText.Substring(separator + 1);
                var section = new SectionValue { Type = (SectionType)int.Parse(code, CultureInfo.InvariantCulture) };
                // "5=" leaves Values as SectionValue set it. "5=," gives two empty values.
                if (valuesText.Length > 0)
                {
                    section.Values = Split(valuesText, ValueSeparator).Select(Unescape).ToList();
                }

                result.Add(section);
            }

            return result;
        }

        private static string WriteSection(SectionValue section)
        {
            // For example, type 3 with the values "a,b" and "c" is written as "3=a\,b,c".
            return ((int)section.Type).ToString(CultureInfo.InvariantCulture) + CodeSeparator
                + string.Join(ValueSeparator.ToString(), section.Values.Select(EscapeValue));
        }

        private static string EscapeValue(string value)
        {
            var builder = new StringBuilder();
            foreach (var character in value ?? string.Empty)
            {
                if (character == Escape || character == SectionSeparator || character == ValueSeparator)
                {
                    builder.Append(Escape);
                }

                builder.Append(character);
            }

            return builder.ToString();
        }

        private static string Unescape(string value)
        {
            var builder = new StringBuilder();
            for (var i = 0; i < value.Length; i++)
            {
                // A '\' takes the next character literally, so "\\" becomes "\". A lone trailing
                // '\' is kept.
                if (value[i] == Escape && i + 1 < value.Length)
                {
                    i++;
                }

                builder.Append(value[i]);
            }

            return builder.ToString();
        }

        /// <summary>
        /// Splits at every separator that is not escaped; the parts keep their escapes.
        /// </summary>
        private static List<string> Split(string text, char separator)
        {
            var parts = new List<string>();
            var builder = new StringBuilder();
            for (var i = 0; i < text.Length; i++)
            {
                // The escape pair is copied whole, so "1=a\;b;2=" splits into "1=a\;b" and "2=".
                if (text[i] == Escape && i + 1 < text.Length)
                {
                    builder.Append(text[i]).Append(text[i + 1]);
                    i++;
                }
                else if (text[i] == separator)
                {
                    parts.Add(builder.ToString());
                    builder.Clear();
                }
                else
                {
                    builder.Append(text[i]);
                }
            }

            // The last part is always added, so n separators give n+1 parts and "" gives one empty
            // part.
            parts.Add(builder.ToString());
            return parts;
        }
    }
} // namespace Application.Core.Domain.Snap.Packets
