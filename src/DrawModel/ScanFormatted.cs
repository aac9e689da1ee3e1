/*
 * Parses a string against a scanf-style format, walking the format one character at a time while a
 * cursor moves through the input. Format whitespace skips input whitespace, other literals must
 * match exactly, and each %d, %f, %lf or %s appends one typed value to Results. For example,
 * Parse("3dPoint 1.5,2", "3dPoint %lf,%lf") matches the word, reads 1.5, matches the comma, reads
 * 2, and returns 2 with the doubles 1.5 and 2.0 in Results.
 */
using System.Globalization;
using System.Text.RegularExpressions;

namespace DfdIO.DrawModel;

/// <summary>
/// 按C语言scanf的格式扫描字符串：%d存为int，%f存为float，%lf存为double，%s存为不含空白的字符串。
/// 格式中的空格匹配任意多个（包括零个）空白，其他字符须原样匹配；遇到第一个不匹配处即停止。
/// </summary>
public class ScanFormatted
{
    /// <summary>
    /// \G anchors each match at the index passed to Match, so a number must start exactly at the
    /// cursor and not anywhere later in the input.
    /// </summary>
    static readonly Regex RegexInt = new Regex(@"\G[+-]?\d+", RegexOptions.Compiled);
    /// <summary>
    /// Accepts forms such as 12, 12., 1.5, .5 and 1e-3; on "1,2" it matches only "1", which leaves
    /// the comma for a literal in the format.
    /// </summary>
    static readonly Regex RegexFloat = new Regex(@"\G[+-]?(?:\d+\.?\d*|\.\d+)(?:[eE][+-]?\d+)?", RegexOptions.Compiled);

    /// <summary>
    /// 扫描得到的字段，按顺序存放，每次Parse时清空
    /// </summary>
    public List<object> Results { get; } = new List<object>();

    /// <summary>
    /// 扫描input，返回存入Results的字段数
    /// </summary>
    public int Parse(string input, string format)
    {
        Results.Clear();
        int pos = 0;
        for (int i = 0; i < format.Length; i++)
        {
            char c = format[i];
            if (char.IsWhiteSpace(c))
            {
                pos = SkipWhiteSpace(input, pos);
                continue;
            }
            if (c != '%')
            {
                if (pos >= input.Length || input[pos] != c)
                    break;
                pos++;
                continue;
            }

            // 转换符：%d、%f、%lf、%s，与scanf一样先跳过空白
            string conversion = format.Substring(i + 1, format[i + 1] == 'l' ? 2 : 1);
            // Skips the conversion letters so that the loop's i++ lands after them; for "%lf", i
            // moves two places, from '%' to 'f'.
            i += conversion.Length;
            pos = SkipWhiteSpace(input, pos);
            if (conversion == "s")
            {
                int start = pos;
                while (pos < input.Length && !char.IsWhiteSpace(input[pos]))
                    pos++;
                if (pos == start)
                    break;
                Results.Add(input.Substring(start, pos - start));
                continue;
            }

            Match m = (conversion == "d" ? RegexInt : RegexFloat).Match(input, pos);
            if (!m.Success)
                break;
            pos += m.Length;
            if (conversion == "d")
            {
                // A digit run outside the int range ends the scan without adding a value.
                if (!int.TryParse(m.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int value))
                    break;
                Results.Add(value);
            }
            else if (conversion == "f")
                Results.Add(float.Parse(m.Value, CultureInfo.InvariantCulture));
            else
                Results.Add(double.Parse(m.Value, CultureInfo.InvariantCulture));
        }
        // Fields read before the first mismatch stay in Results, so a partial match still returns
        // their count.
        return Results.Count;
    }

    static int SkipWhiteSpace(string input, int pos)
    {
        while (pos < input.Length && char.IsWhiteSpace(input[pos]))
            pos++;
        return pos;
    }
}
