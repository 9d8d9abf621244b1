/*
 * Formats coin amounts either as full en-US numbers with thousands separators or as short
 * two-decimal values with a K, M, B or T suffix.
 */
using System.Globalization;

public class Currency
{
    public static string ConvertToString(int val)
    {
        CultureInfo cul = CultureInfo.CreateSpecificCulture("en-US");
        // N0 gives whole numbers with commas; for example, 1234567 becomes 1,234,567.
        return val.ToString("N0", cul);
    }

    public static string ConvertToString(long val)
    {
        CultureInfo cul = CultureInfo.CreateSpecificCulture("en-US");
        return val.ToString("N0", cul);
    }

    public static string ConvertToString(ulong val)
    {
        CultureInfo cul = CultureInfo.CreateSpecificCulture("en-US");
        return val.ToString("N0", cul);
    }

    public static string ConvertToShort(double val)
    {
        // The suffix is picked from the length of val's text. For example, 2500000 has 7
        // characters, so it prints 2.50M, and 500 prints 0.50K. A length of 16 or more returns an
        // empty string.
        int length = val.ToString().Length;
        string shortText = string.Empty;

        if (length >= 1 && length < 7)
        {
            shortText = string.Format("{0:0.00}", (val / 1000)) + "K";
        }
        else if (length >= 7 && length < 10)
        {
            shortText = string.Format("{0:0.00}", (val / 1000 / 1000)) + "M";
        }
        else if (length >= 10 && length < 13)
        {
            shortText = string.Format("{0:0.00}", (val / 1000 / 1000 / 1000)) + "B";
        }
        else if (length >= 13 && length < 16)
        {
            shortText = string.Format("{0:0.00}", (val / 1000 / 1000 / 1000 / 1000)) + "T";
        }

        return shortText;
    }
}
