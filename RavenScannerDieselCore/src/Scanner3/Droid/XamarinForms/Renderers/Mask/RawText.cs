/*
 * Keeps the unmasked text as a string that is edited in place. subtractFromString blanks a span
 * with spaces and addToString overwrites from a position, padding with spaces whenever a position
 * lies past the end.
 */
using System;

namespace Scanner3.Droid.XamarinForms.Renderers.Mask
{
    public class RawText
    {
        private string text;

        public RawText()
        {
            text = "";
        }

        /// <summary>
        /// Replaces [Start, End) with spaces and keeps the length, so "abcdef" with 2..4 becomes
        /// "ab  ef". An End past the end first pads the text.
        /// </summary>
        public void subtractFromString(Range range)
        {
            string s1 = "";
            string s2 = "";

            if (range.End > text.Length)
            {
                text += new string(' ', range.End - text.Length);
            }
            if ((range.Start > 0) && (range.Start <= text.Length))
            {
                s1 = text.Substring(0, range.Start);
            }
            if ((range.End >= 0) && (range.End < text.Length))
            {
                s2 = text.Substring(range.End, text.Length - range.End);
            }
            text = s1 + new string(' ', range.End - range.Start) + s2;
        }

        /// <summary>
        /// Overwrites rather than inserts and returns how many characters were written: "ab  ef"
        /// with "xy" at 2 becomes "abxyef", returning 2. Null or empty input returns 0 and leaves
        /// the text unchanged.
        /// </summary>
        public int addToString(string newString, int start, int maxLength)
        {
            string s1 = "";
            string s2 = "";

            if (string.IsNullOrEmpty(newString))
            {
                return 0;
            }
            if (start < 0)
            {
                throw new ArgumentOutOfRangeException(
                        "Start position must be non-negative");
            }
            if (start > text.Length)
            {
                text += new string(' ', start - text.Length);
            }
            int returnValue = newString.Length;

            // The cap counts the current length plus the new characters: with length 6, maxLength
            // 7 and "xyz", only "x" is kept and 1 is returned.
            if ((text.Length + newString.Length) > maxLength)
            {
                returnValue = Math.Max(0, maxLength - text.Length);
                newString = newString.Substring(0, returnValue);
            }

            if (start > 0)
            {
                s1 = text.Substring(0, start);
            }

            if ((start >= 0) && (start < text.Length))
            {
                int offsetInText = start + newString.Length;

                if (offsetInText > text.Length)
                {
                    offsetInText = text.Length;
                }

                int length = text.Length - offsetInText;

                s2 = text.Substring(offsetInText, length);
            }
            text = s1 + newString + s2;
            return returnValue;
        }

        public string Text
        {
            get
            {
                return text;
            }

            set
            {
                text = value;
            }
        }

        public int Length
        {
            get
            {
                return text.Length;
            }
        }

        /// <summary>
        /// Throws for a position outside the text.
        /// </summary>
        public char charAt(int position)
        {
            return (text[position]);
        }
    }
}
