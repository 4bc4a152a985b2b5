using System.Text.RegularExpressions;

namespace Utility
{
    /// <summary>
    /// A pattern where '*' stands for any run of characters and '?' for one character, matched
    /// against the whole text.
    /// </summary>
    public class Wildcard : Regex
    {
        public Wildcard(string pattern, RegexOptions options)
            : base(WildcardToRegex(pattern), options)
        {
        }

        public bool Check(string text)
        {
            return IsMatch(text);
        }

        private static string WildcardToRegex(string pattern)
        {
            return "^" + Regex.Escape(pattern).Replace("\\*", ".*").Replace("\\?", ".") + "$";
        }
    }
}
