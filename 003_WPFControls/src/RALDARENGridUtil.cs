/*
 * Converts between zero-based column indices and spreadsheet letters, and between zero-based
 * row/column pairs and A1-style references. IntToAlpha and AlphaToInt are inverses for columns of
 * up to three letters. The reference builders use IntToAlpha, and the parsers use AlphaToInt and
 * report failure through their bool result.
 */
using System;

namespace WPFControls
{
    public static class RALDARENGridUtil
    {
        private const int kAlphaCharCount = 26; // number of characters in the alphabet

        /// <summary>
        /// Converts an integer column index to a letter string representation
        /// </summary>
        /// <param name="colIdx">integer column index</param>
        /// <returns>string column index</returns>
        public static string IntToAlpha(int colIdx)
        {
            string result = "";
            int val = colIdx;
            while (true)
            {
                // Builds bijective base-26 letters from the right. Each pass prepends the letter
                // for the remainder, then divides and subtracts one so the next letter counts from
                // A. For example, 27 gives B, then (27-1)/26-1 = 0 gives A, so AB; 52 gives BA; 0
                // gives A.
                int curChar = val%kAlphaCharCount;
                result = string.Format("{0}{1}", (char) ('A' + curChar), result);
                val -= curChar;
                if (val <= 0)
                    break;
                val /= kAlphaCharCount;
                val--;
            }

            return result;
        }

        /// <summary>
        /// Converts a letter string column index to an integer column index
        /// </summary>
        /// <param name="alpha">Alpha representation of column index</param>
        /// <returns>integer column index</returns>
        public static int AlphaToInt(string alpha)
        {
            // Only the first three letters count, so the largest result is ZZZ, or 18277.
            if (alpha.Length > 3) alpha = alpha.Remove(3);
            int result = 0;
            for (int i = alpha.Length - 1; i >= 0; i--)
            {
                string v = alpha[i].ToString().ToUpper();
                int z = System.Convert.ToInt32(v[0] - 'A');
                // Each letter adds (its position + 1) times 26 to the power of its distance from
                // the right end. For AA that is 1*26 + 1*1 = 27, and the final minus one gives 26.
                result += (1 + z) * System.Convert.ToInt32(Math.Pow(kAlphaCharCount, (alpha.Length - (i + 1))));
            }
            return result - 1;
        }

        public static string GetCellAsReference(int r, int c)
        {
            string result = "";
            string colStr = RALDARENGridUtil.IntToAlpha(c);
            // Rows are written one-based, so (0, 0) becomes A1.
            result = string.Format("{0}{1}", colStr, (r + 1));
            return result;
        }

        public static string GetCellRangeAsReference(int sr, int sc, int er, int ec)
        {
            string result = GetCellAsReference(sr, sc);
            string end = GetCellAsReference(er, ec);
            string range = result;
            // A range of one cell collapses to a single reference, A1 rather than A1:A1.
            if (result != end)
                range += ":" + end;
            return range;
        }

        /// <summary>
        /// Convert a cell range in the form "A1:A2" to origin and end indexes 
        /// </summary>
        public static bool ReferenceAsCellRange(string range, out int sr, out int sc, out int er, out int ec)
        {
            sr = sc = 0;
            er = ec = -1;
            string[] refs = range.Split(new char[] {':'});
            // Exactly one colon means separate start and end references. Anything else is parsed
            // as one cell used for both ends, so B3 gives (2,1) to (2,1).
            bool ret = refs.Length == 2;
            if (ret)
            {
                ret = ReferenceAsCell(refs[0], out sr, out sc);
                if (ret)
                    ret = ReferenceAsCell(refs[1], out er, out ec);
            }
            else
            {
                ret = ReferenceAsCell(range, out sr, out sc);
                er = sr;
                ec = sc;
            }
            return ret;
        }

        public static bool ReferenceAsCell(string cell, out int r, out int c)
        {
            r = c = 0;
            // The first run of letters is the column and the first run of digits is the row, so
            // B12 gives r = 11, c = 1.
            var alphaMatch = System.Text.RegularExpressions.Regex.Match(
                cell, "[a-zA-Z]+");
            if (alphaMatch.Length > 1 && alphaMatch.Length != alphaMatch.Value.Length)
                return false;

            string colAlpha = alphaMatch.Value;
            string rowNum = System.Text.RegularExpressions.Regex.Match(
                cell, "\\d+").Value;
            if (rowNum.Length == 0 || colAlpha.Length == 0)
                return false;

            try
            {
                // Convert.ToInt32 throws on a digit run too large for an int, and the catch turns
                // that into false.
                r = System.Convert.ToInt32(rowNum) - 1;
                c = AlphaToInt(colAlpha);
                return true;
            }
            catch (Exception)
            {
                return false; // not a valid reference
            }
        }

    }
}
