using System;
using System.Globalization;

namespace ElleLin
{
    /// <summary>
    /// Turns currency amounts into display strings with at most the asked number of significant
    /// digits: amounts that fit are shown whole, larger ones are scaled by thousands and get a
    /// suffix (K, M, B, T, then aa, ab, ...). Digits beyond those shown are cut off, never rounded
    /// up, so a display never shows more than there is.
    /// </summary>
    public class CurrencyFormattingService
    {
        public class FormattingResult
        {
            public FormattingResult(string formattedNumberString)
            {
                FormattedNumberString = formattedNumberString;
            }

            public string FormattedNumberString { get; private set; }
        }

        private static readonly string[] _suffixes = { "", "K", "M", "B", "T" };

        /// <summary>
        /// For example with 3 digits: 999 gives "999", 1234 gives "1.23K", 12345 gives "12.3K",
        /// 2.5 gives "2.5".
        /// </summary>
        public FormattingResult FormatCurrency(double value, int digits)
        {
            if (digits < 1)
            {
                digits = 1;
            }

            string sign = value < 0 ? "-" : string.Empty;
            double amount = Math.Abs(value);

            int group = 0;
            if (amount >= Math.Pow(10, Math.Max(digits, 3)))
            {
                group = (int)Math.Floor(Math.Log10(amount) / 3);
            }

            double scaled = amount / Math.Pow(1000, group);
            int integerDigits = scaled < 1 ? 1 : (int)Math.Floor(Math.Log10(scaled)) + 1;
            int decimals = Math.Max(0, digits - integerDigits);
            double factor = Math.Pow(10, decimals);
            // The small epsilon keeps values like 1.23 from being cut to 1.22 by binary rounding.
            double truncated = Math.Floor(scaled * factor + 1e-9) / factor;

            string format = decimals > 0 ? "0." + new string('#', decimals) : "0";
            string number = truncated.ToString(format, CultureInfo.InvariantCulture);

            return new FormattingResult(sign + number + suffixOf(group));
        }

        public FormattingResult FormatAsInt(float value)
        {
            return new FormattingResult(((int)Math.Round(value)).ToString(CultureInfo.InvariantCulture));
        }

        private string suffixOf(int group)
        {
            if (group < _suffixes.Length)
            {
                return _suffixes[group];
            }

            // Beyond T the suffix runs through two letters: aa, ab, ..., az, ba, ...
            int index = group - _suffixes.Length;
            char first = (char)('a' + (index / 26) % 26);
            char second = (char)('a' + index % 26);
            return new string(new[] { first, second });
        }
    }
}
