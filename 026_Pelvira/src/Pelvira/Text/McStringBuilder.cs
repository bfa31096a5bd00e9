/*
 * Wraps a StringBuilder so that edits report failure instead of throwing. Each Append, Insert,
 * Remove and format method catches any exception and returns false. Out-of-range indexer reads
 * return '\0' and out-of-range writes are ignored. Text builds a new string on every read, so
 * callers that read it repeatedly pay for a copy each time.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Pelvira.Text
{
    public class McStringBuilder
    {
        readonly StringBuilder _textBuffer = new StringBuilder();
        public McStringBuilder() { }

        public char this[int index]
        {
            get
            {
                // Any index outside 0..Length−1, negative ones included, reads as '\0', the same
                // value a real NUL character would give.
                if (index >= 0 && index < _textBuffer.Length)
                    return _textBuffer[index];
                return '\0';
            }
            set
            {
                // Writes outside the current length are dropped without any signal; the indexer
                // cannot extend the buffer.
                if (index >= 0 && index < _textBuffer.Length)
                    _textBuffer[index] = value;
            }
        }

        public int Length => _textBuffer.Length;

        public string Text => _textBuffer.ToString();

        public bool Append(char c)
        {
            try
            {
                _textBuffer.Append(c);
                return true;
            }
            catch { return false; }
        }
        
        public bool Append(char[] chars)
        {
            try
            {
                _textBuffer.Append(chars);
                return true;
            }
            catch { return false; }
        }
        /// <summary>
        /// A null array, a negative count or a range past the end of chars makes StringBuilder
        /// throw, which turns into false with the buffer unchanged.
        /// </summary>
        public bool Append(char[] chars, int startIndex, int charCount)
        {
            try
            {
                _textBuffer.Append(chars, startIndex, charCount);
                return true;
            }
            catch { return false; }
        }

        public bool Append(string s)
        {
            try
            {
                _textBuffer.Append(s);
                return true;
            }
            catch { return false; }
        }

        public bool Append(object o)
        {
            try
            {
                _textBuffer.Append(o);
                return true;
            }
            catch { return false; }
        }

        /// <summary>
        /// A malformed format string or a placeholder index beyond args raises FormatException,
        /// which is caught and reported as false.
        /// </summary>
        public bool AppendFormat(string format, params object[] args)
        {
            try
            {
                _textBuffer.AppendFormat(format, args);
                return true;
            }
            catch { return false; }
        }
        public bool AppendFormat(IFormatProvider provider, string format, params object[] args)
        {
            try
            {
                _textBuffer.AppendFormat(provider, format, args);
                return true;
            }
            catch { return false; }
        }
        
        public void Clear()
        {
            try
            {
                // Removes the whole current length, which leaves the buffer empty; any exception
                // is swallowed because Clear returns nothing.
                _textBuffer.Remove(0, _textBuffer.Length);
            }
            catch { }
        }

        /// <summary>
        /// An index below 0 or above Length throws in StringBuilder and is reported as false. Index
        /// equal to Length appends.
        /// </summary>
        public bool Insert(int index, char c)
        {
            try
            {
                _textBuffer.Insert(index, c);
                return true;
            }
            catch { return false; }
        }

        public bool Insert(int index, char[] chars)
        {
            try
            {
                _textBuffer.Insert(index, chars);
                return true;
            }
            catch { return false; }
        }

        public bool Insert(int index,string s)
        {
            try
            {
                _textBuffer.Insert(index, s);
                return true;
            }
            catch { return false; }
        }
        
        public bool Insert(int index, object o)
        {
            try
            {
                _textBuffer.Insert(index, o);
                return true;
            }
            catch { return false; }
        }

        public bool InsertFormat(int index, string format, params object[] args)
        {
            try
            {
                // The string is formatted completely before the insert, so a FormatException
                // leaves the buffer untouched.
                _textBuffer.Insert(index, String.Format(format, args));
                return true;
            }
            catch { return false; }
        }
        public bool InsertFormat(int index, IFormatProvider provider, string format, params object[] args)
        {
            try
            {
                _textBuffer.Insert(index, String.Format(provider, format, args));
                return true;
            }
            catch { return false; }
        }
        
        /// <summary>
        /// Returns false when startIndex plus length runs past the end or either value is negative,
        /// with nothing removed.
        /// </summary>
        public bool Remove(int startIndex,int length)
        {
            try
            {
                _textBuffer.Remove(startIndex, length);
                return true;
            }
            catch { return false; }
        }

        public bool SetText(string text)
        {
            try
            {
                // The buffer is cleared first, and a null text is treated as empty. SetText(null)
                // therefore leaves an empty buffer and returns true.
                Clear();
                _textBuffer.Append(text ?? String.Empty);
                return true;
            }
            catch { return false; }
        }
    }
}
