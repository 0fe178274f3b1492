/*
 * Builds a string-to-string dictionary by scanning JSON for quoted strings and pairing them in
 * order, first as key and second as value, without a full JSON grammar. One cursor is shared:
 * IndexOf moves it to the next quote, and ReadTillQuote copies and unescapes up to the closing
 * quote through a reused buffer. Values must be quoted, because a bare number or bool is skipped
 * and shifts the pairing.
 */
using System.Collections.Generic;
using UnityEngine;

namespace FenbeVex.Utilities.Serialization
{
    /// <summary>
    /// Parses arrays of flat objects.
    /// Does not support nested objects
    /// </summary>
    public class QuickFlatJsonParser
    {
        public QuickFlatJsonParser()
        {
        }

        public Dictionary<string, string> ParseKeyValueDictionary(string json)
        {
            var _lookupDict = new Dictionary<string, string>(20000);    //inited with some capacity to avoid multiple alocations

            char[] buffer = new char[1024];
            int curIndex = 0;
            do
            {
                // The scan ends here once no opening quote remains after the cursor, for example
                // after the last value's closing quote.
                if (!IndexOf(json, '"', ref curIndex))
                {
                    break;
                }
                // Steps past the opening quote before reading, then past the closing quote that
                // ReadTillQuote leaves the cursor on.
                curIndex++;
                string key = ReadTillQuote(json, ref curIndex, buffer);
                curIndex++;

                IndexOf(json, '"', ref curIndex);
                curIndex++;
                string value = ReadTillQuote(json, ref curIndex, buffer);
                curIndex++;

                // Add throws ArgumentException on a repeated key, so keys in the input must be
                // unique.
                _lookupDict.Add(key, value);
            } while (curIndex != -1);

            return _lookupDict;
        }

        static bool IndexOf(string text, char ch, ref int index)
        {
            int textLen = text.Length;
            while (index < textLen && text[index] != ch)
            {
                index++;
            }
            if (index == textLen)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Leaves index on the terminating quote, and each unescaped key or value must fit in the
        /// 1024-char buffer.
        /// </summary>
        static string ReadTillQuote(string text, ref int index, char[] buffer)
        {
            int start = 0;
            int len = text.Length;
            for (; ; )
            {
                char ch = text[index];
                if (ch == '"')
                {
                    break;
                }
                // After a backslash, n and r become control chars and u reads four hex digits. Any
                // other char, such as a quote or backslash, is kept literally, so an escaped quote
                // does not end the string.
                if (ch == '\\' && index < len - 1)
                {
                    index++;
                    ch = text[index];
                    switch (ch)
                    {
                        case 'n':
                            ch = '\n';
                            break;
                        case 'r':
                            ch = '\r';
                            break;
                        case 'u':
                            index++; //skip 'u'
                            string hex = text.Substring(index, 4);
                            ch = (char)System.Convert.ToInt16(hex, 16);
                            index = index + 3;  //actually 4, but still have to iterate next after these "breaks"
                            break;
                    }
                }
                buffer[start] = ch;
                start++;
                index++;
            }
            return new string(buffer, 0, start);
        }
    }

}
