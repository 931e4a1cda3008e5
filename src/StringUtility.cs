/*
 * Three independent string helpers: collapsing runs of repeated neighbouring words, dropping
 * characters outside the XML character ranges, and testing whether text parses as a double. They
 * share no state, so they can be called in any order.
 */
using System;
using System.Linq;
using System.Text;

namespace SyteVia.API.Common
{
    public static class StringUtility
    {
        #region Public Methods

        /// <summary>
        /// Removes duplicate word sequences from a string
        /// </summary>
        /// <param name="value">The string to remove duplicates from</param>
        /// <returns>A string with no duplicate words</returns>
        public static string RemoveDuplicateWords(string value)
        {
            StringBuilder result;
            string[] split;
            int i;

            // A null value throws here. Splitting on single spaces turns a double space into an
            // empty entry, and only neighbouring repeats collapse, so "a b a" is unchanged.
            split = value.Trim().Split(new char[] { ' ' });
            result = new StringBuilder(split.Length);

            for (i = 0; i < split.Length; )
            {
                result.Append(string.Format("{0} ", split[i]));

                // The bound check keeps i+1 in range. For "Go go GO now", i runs from 0 to 2 over
                // the repeats, and the result is "Go now", with the first spelling kept.
                while (i != (split.Length - 1) && string.Compare(split[i], split[i + 1], true) == 0)
                    i++;

                i++;
            }

            // Trim drops the space added after the last word.
            return result.ToString().Trim();
        }

        public static string RemoveInvalidXmlCharacters(string value)
        {
            StringBuilder builder;
            char character;
            int i;

            if (string.IsNullOrEmpty(value))
                return string.Empty;

            builder = new StringBuilder(value.Length);
            for (i = 0; i < value.Length; i++)
            {
                character = value[i];
                // A valid pair is copied whole and i skips its low half. A lone surrogate falls
                // through to the 55296–57343 check and is dropped.
                if (char.IsSurrogatePair(value, i))
                {
                    builder.Append(value, i++, 2);
                    continue;
                }
                if (character != '\t' && character != '\n' && character != '\r')
                {
                    // This drops control characters other than tab, newline and carriage return,
                    // and also 65534 and 65535.
                    if (character < 32) continue;
                    if (character > 55295 && character < 57344) continue;
                    if (character > 65533) continue;
                }
                builder.Append(character);
            }

            return builder.ToString();
        }

        /// <summary>
        /// Determines if the specified string is a numeric string
        /// </summary>
        /// <param name="test">The string to test for</param>
        /// <returns>true if the string contains all numbers</returns>
        public static bool IsNumericString(string test)
        {
            if (!string.IsNullOrEmpty(test))
            {
                try
                {
                    double testResult;
                    // TryParse uses the current culture and accepts signs, decimals and exponents,
                    // so "-2.5" and "1e3" count as numeric.
                    if (Double.TryParse(test, out testResult))
                        return true;

                    return false;
                }
                catch
                { }
            }

            return false;
        }
        #endregion
    }
}
