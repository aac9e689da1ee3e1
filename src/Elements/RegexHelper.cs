/*
 * Holds the shared number pattern, which matches values such as -3 or 2.5.
 */
namespace DfdIO.Elements
{
    public static class RegexHelper
    {
        /// <summary>
        /// 匹配一个数
        /// </summary>
        public readonly static string Number = @"(?:-?\d+)(?:\.\d+)?";
    }
}
