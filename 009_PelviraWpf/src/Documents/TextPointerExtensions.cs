using System.Windows.Documents;

namespace Pelvira.Wpf.Documents
{
    /// <summary>Helpers over a position in a flow document.</summary>
    public static class TextPointerExtensions
    {
        /// <summary>The word (letters, digits and '_') of the text run around the position; empty when none.</summary>
        public static string GetWord(this TextPointer position)
        {
            string before = position.GetTextInRun(LogicalDirection.Backward);
            string after = position.GetTextInRun(LogicalDirection.Forward);
            int start = before.Length;
            while (start > 0 && IsWordChar(before[start - 1]))
                start--;
            int end = 0;
            while (end < after.Length && IsWordChar(after[end]))
                end++;
            return before.Substring(start) + after.Substring(0, end);
        }

        private static bool IsWordChar(char c) => char.IsLetterOrDigit(c) || c == '_';
    }
}
