/*
 * Two sets of uint constants give names to the numeric ids in the host's function-list XML: one
 * set for function categories and one for single functions. Code can compare an id read from that
 * XML with these names instead of with bare numbers. Nothing else maps a name to a number, so each
 * value must stay equal to the id the host uses.
 */
namespace WPFControls
{
    /// <summary>
    /// Formula category ids, as the host's function-list XML gives them (categoryid).
    /// </summary>
    public static class FormulaCategoryId
    {
        /// <summary>
        /// Category ids run from 1 to 7 with no gap. No category here has the value 0, so a
        /// categoryid of 0 matches none of these names.
        /// </summary>
        public const uint DateTime = 1;
        public const uint Information = 2;
        public const uint Logical = 3;
        public const uint Lookup = 4;
        public const uint MathAndTrig = 5;
        public const uint Statistical = 6;
        public const uint Text = 7;
    }

    /// <summary>
    /// Function ids, as the host's function-list XML gives them (id); None is no function.
    /// </summary>
    public static class FormulaTipId
    {
        /// <summary>
        /// None is 0, so an id of 0, such as the default value of a uint, reads as no function
        /// rather than as a real one.
        /// </summary>
        public const uint None = 0;
        /// <summary>
        /// Function ids run from 1 to 92, and each value is used once. They are not in alphabetical
        /// order and not grouped by category: for example, EXACT is 90 and COSH is 91. A function's
        /// category therefore cannot be found from where its id falls.
        /// </summary>
        public const uint FALSE = 1;
        public const uint TRUE = 2;
        public const uint PI = 3;
        public const uint RAND = 4;
        public const uint ABS = 5;
        public const uint ACOS = 6;
        public const uint ACOSH = 7;
        public const uint ASIN = 8;
        public const uint ASINH = 9;
        public const uint ATAN = 10;
        public const uint ATANH = 11;
        public const uint COS = 12;
        public const uint EVEN = 13;
        public const uint EXP = 14;
        public const uint FACT = 15;
        public const uint INT = 16;
        public const uint LN = 17;
        public const uint LOG10 = 18;
        public const uint ODD = 19;
        public const uint SIGN = 20;
        public const uint SIN = 21;
        public const uint SINH = 22;
        public const uint SQRT = 23;
        public const uint TAN = 24;
        public const uint TANH = 25;
        public const uint ATAN2 = 26;
        public const uint FLOOR = 27;
        public const uint MOD = 28;
        public const uint LOG = 29;
        public const uint ROUND = 30;
        public const uint ROUNDDOWN = 31;
        public const uint ROUNDUP = 32;
        public const uint COLUMN = 33;
        public const uint COLUMNS = 34;
        public const uint ISBLANK = 35;
        public const uint ROW = 36;
        public const uint ROWS = 37;
        public const uint LEN = 38;
        public const uint LOWER = 39;
        public const uint PROPER = 40;
        public const uint TRIM = 41;
        public const uint UPPER = 42;
        public const uint VALUE = 43;
        public const uint AND = 44;
        public const uint AVERAGE = 45;
        public const uint COUNT = 46;
        public const uint COUNTA = 47;
        public const uint MAX = 48;
        public const uint MIN = 49;
        public const uint OR = 50;
        public const uint PRODUCT = 51;
        public const uint STDEV = 52;
        public const uint STDEVP = 53;
        public const uint SUM = 54;
        public const uint SUMSQ = 55;
        public const uint VAR = 56;
        public const uint VARP = 57;
        public const uint ISERR = 58;
        public const uint ISERROR = 59;
        public const uint ISNA = 60;
        public const uint ISLOGICAL = 61;
        public const uint ISNONTEXT = 62;
        public const uint ISNUMBER = 63;
        public const uint ISREF = 64;
        public const uint TEXT = 65;
        public const uint N = 66;
        public const uint T = 67;
        public const uint IF = 68;
        public const uint NOT = 69;
        public const uint COUNTIF = 70;
        public const uint SUMIF = 71;
        public const uint CONCATENATE = 72;
        public const uint FIND = 73;
        public const uint LEFT = 74;
        public const uint MID = 75;
        public const uint REPLACE = 76;
        public const uint REPT = 77;
        public const uint RIGHT = 78;
        public const uint SEARCH = 79;
        public const uint SUBSTITUTE = 80;
        public const uint DATE = 81;
        public const uint DAY = 82;
        public const uint HOUR = 83;
        public const uint MINUTE = 84;
        public const uint MONTH = 85;
        public const uint SECOND = 86;
        public const uint TIME = 87;
        public const uint WEEKDAY = 88;
        public const uint YEAR = 89;
        public const uint EXACT = 90;
        /// <summary>
        /// COSH and CEILING come after EXACT instead of beside the other math functions. The
        /// highest id in use is 92, and a new constant needs a value that no other constant has.
        /// </summary>
        public const uint COSH = 91;
        public const uint CEILING = 92;
    }
}
