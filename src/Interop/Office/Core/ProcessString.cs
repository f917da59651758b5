/*
 * Measures and formats text for fixed-width output, where any character with code 255 or above
 * takes two columns and the rest take one. GetStringLength and CutUnicodeString share that width
 * rule, the second splitting text into chunks of a given width, while the two BackStringByDouble
 * overloads pad or round numbers to a set count of decimals. No state is shared between calls.
 */
using System;

namespace Interop.Office.Core
{
    internal partial class ProcessString
    {
        internal int GetStringLength(string str)
        {
            char[] charArray;
            int result = 0;
            int index = 0;
            int asc = 0;

            charArray = str.ToCharArray();

            // Sums column widths, so "a中" gives 1 + 2 = 3.
            while (index < charArray.Length)
            {
                asc = Convert.ToInt32(charArray[index]);
                if (asc < 255)
                    result ++;
                else
                    result += 2;

                index ++;
            }

            return result;
        }

        internal string BackStringByDouble(double val, int iLength)
        {
            string tmpVal;
            int iStr;
            int jStr;
            tmpVal = val.ToString();
            iStr = tmpVal.IndexOf('.');

            if (iStr >= 0)
            {
                // Starts at the count of digits already after the point and appends zeros up to
                // iLength, so "1.5" with 3 becomes "1.500"; longer fractions are left as they are.
                for (jStr = tmpVal.Length - iStr - 1; jStr < iLength; jStr++)
                {
                    tmpVal += "0";
                }
            }
            else
            {
                // With no point, as in "3", a point and iLength zeros are added, giving "3.000"
                // for 3.
                if (iStr == -1)
                {
                    tmpVal += ".";

                    for (jStr = 0; jStr < iLength; jStr++)
                    {
                        tmpVal += "0";
                    }
                }
            }
            return tmpVal;
        }

        internal string BackStringByDouble(string doubleValue, int count)
        {
            try
            {
                if (count == 2)
                {
                    float val = Convert.ToSingle(doubleValue);
                    // Adding just under half of the second decimal and then cutting the string
                    // after two decimals rounds halves up, so 2.346 becomes about 2.35099 and then
                    // "2.35".
                    val = val + (float)0.00499999;
                    string str = val.ToString();

                    try
                    {
                        // If fewer than two digits follow the point, Remove throws and the catch
                        // keeps the string uncut.
                        if (str.IndexOf('.') >= 0)
                            str = str.Remove(str.IndexOf('.') + 3);
                    }
                    catch
                    {
                        // no operating
                    }

                    return str;
                }
                else if (count == 1)
                {
                    float val = Convert.ToSingle(doubleValue);
                    val = val + (float)0.04999999;
                    string str = val.ToString();

                    try
                    {
                        if (str.IndexOf('.') >= 0)
                            str = str.Remove(str.IndexOf('.') + 2);
                    }
                    catch
                    {
                        // no operating
                    }
                    return str;
                }
            }
            catch
            {
                // no operating
            }
            // Counts other than 1 or 2, or text that does not parse as a number, return the input
            // unchanged.
            return doubleValue;
        }

        internal string[] CutUnicodeString(string str, int LineLeth)
        {
            char[] charArray;
            int len;
            string result;
            int j;
            int myAsc;

            result = "";
            charArray = str.ToCharArray();
            len = 0;

            for (j = 0; j < charArray.Length; j++)
            {
                myAsc = Convert.ToInt32(charArray[j]);
                if (myAsc >= 255)
                    len += 2;
                else
                    len ++;

                result = result + charArray[j];
                // Once the running width reaches LineLeth, a marker is appended and the width
                // resets, so "ab中c" with 3 cuts after 中, where the width reaches 4, and gives
                // "ab中" and "c".
                if (len >= LineLeth)
                {
                    result = result + "ぺ";
                    len = 0;
                }
            }

            // Text ending exactly at a cut yields a trailing empty chunk, so "abc" with 3 gives
            // "abc" and "".
            return result.Split('ぺ');
        }
    }
}
