/*
 * Converts numeric text to a double, accepting either a comma or a dot as the decimal mark and
 * returning 0 when the text cannot be parsed.
 */
using System;
using Swrve.Messaging;
using System.Globalization;


public class SwrveParsers
{
	public SwrveParsers()
	{
	}

	public static double getDoubleFromString(string source)
	{
        // Turning "1,5" into "1.5" lets the invariant culture read it as 1.5.
        source = source.Replace(',', '.');
        try
        {
            double result = 0;
            double.TryParse(source, NumberStyles.Any, CultureInfo.InvariantCulture, out result);
            return result;

        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogError("error when parsing string : " + source + " to float: " + e.Message);
        }

        return 0;
    }
}
