/*
 * Makes byte-level guesses about text encoding and splits a string into tokens on separator
 * characters, honouring quotes and an escape character much like a command line. The shorter
 * SplitString overloads fill in the public static defaults, so changing those fields affects every
 * later call that omits the arguments.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Welsabex.Common
{
    public static class Text
    {
        /// <summary>
        /// Scores adjacent byte pairs. A continuation byte (top bits 10) after a byte with top bits
        /// 11 counts for UTF-8. A continuation after an ASCII byte, or a non-continuation after a
        /// byte with top bits 11, counts against. Example: 0xC3 followed by 0xA9 scores one for
        /// UTF-8. A continuation after another continuation counts neither way, and arrays shorter
        /// than two bytes or pure ASCII return false.
        /// </summary>
        public static bool IsUTF8(byte[] bytes)
        {
            int utf = 0;
            int noutf = 0;
            for (int i = 1; i < bytes.Length; i++)
            {
                byte b = bytes[i];
                byte t = bytes[i - 1]; // t - prethodni char

                if ((b & 192) == 128)
                {
                    // prijasnji karakter
                    if ((t & 192) == 192) // posljednja dva bita karaktera (11000000) = posljednja dva bita signaliziraju da li je UTF8 karakter ili ne
                        utf++;
                    else if ((t & 128) == 0)
                        noutf++;
                }
                else
                {
                    if ((t & 192) == 192)
                        noutf++;
                }
            }
  
            return utf > noutf;
        }

        /// <summary>
        /// A zero byte also counts as non-ASCII, and an empty array returns true.
        /// </summary>
        public static bool IsASCII(byte[] bytes)
        {
            foreach (byte b in bytes)
                if (b >= 128 || b == 0)
                    return false;
            return true;
        }

        public static string DefaultSeparatorChars = " ";
        public static string DefaultQuoteChars = "\"'";
        public static char DefaultEscapeChar = '\\';

        public static string[] SplitString(string text)
        {
            return SplitString(text, DefaultSeparatorChars, DefaultQuoteChars, DefaultEscapeChar);
        }

        public static string[] SplitString(string text, string separator)
        {
            return SplitString(text, separator, DefaultQuoteChars, DefaultEscapeChar);
        }

        public static string[] SplitString(string text, string separator, string quoteChars)
        {
            return SplitString(text, separator, quoteChars, DefaultEscapeChar);
        }

        /// <summary>
        /// Consecutive separators give no empty tokens. Any quote character opens or closes a quote
        /// without having to match. Closing a quote ends the token at once, so "ab"cd yields ab and
        /// cd, and an empty quoted string yields nothing. The escape character adds the next
        /// character literally, inside or outside quotes, and a trailing escape is dropped.
        /// Example: copy "my file" a\ b gives copy, my file and a b.
        /// </summary>
        public static string[] SplitString(string input, string separatorChars, string quoteChars, char escapeChar)
        {
            List<StringBuilder> argv = new List<StringBuilder>();

            StringBuilder curArg = new StringBuilder();
            bool inQuote = false;
            bool escaped = false;

            int i;
            for (i = 0; i < input.Length; ++i)
            {
                char c = input[i];
                if (escaped)
                {
                    escaped = false;
                    curArg.Append(c);
                }
                else
                {
                    if (separatorChars.IndexOf(c) > -1)
                    {
                        if (inQuote)
                        {
                            curArg.Append(c);
                        }
                        else
                        {
                            // At the end of an argument add it to the list and clean current argument value.
                            // If at end of argument list -> this will add the last value. 
                            if (curArg.Length > 0)
                            {
                                argv.Add(curArg);
                                curArg = new StringBuilder();
                            }
                        }
                    }
                    else if (quoteChars.IndexOf(c) > -1)
                    {
                        if (inQuote)
                        {
                            inQuote = false;
                            if (curArg.Length > 0)
                            {

                                argv.Add(curArg);
                                curArg = new StringBuilder();
                            }
                        }
                        else
                        {
                            inQuote = true;
                        }
                    }
                    else if (escapeChar == c)
                    {
                        escaped = true;
                    }
                    else
                    {
                        curArg.Append(c);
                    }
                }
            }

            // An unterminated quote still yields its collected text as the last token.
            if (curArg.Length > 0)
                argv.Add(curArg);

            string[] arr = new string[argv.Count];
            for (int j = 0; j < arr.Length; ++j)
            {
                arr[j] = argv[j].ToString();
            }

            return arr;
        }
    }
}
