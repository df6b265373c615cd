/*
 * Keeps one shared newline regex; because \r\n is listed first, a Windows line break matches once
 * rather than as \r and then \n.
 */
using System.Text.RegularExpressions;

namespace Common
{
    public static class TextFormatter
    {
        /// <summary>
        /// 匹配一个换行符（\r\n、\n或\r）
        /// </summary>
        public static readonly Regex ReNewLine = new Regex(@"\r\n|\n|\r");
    }
}
