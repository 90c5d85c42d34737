/*
 * Turns a delegate that yields raw ints into typed random values and ranges. Value and Range
 * branch on typeof(T) and box the result back to T. Main is a shared instance created on first
 * access.
 */
using System;

public partial class TequilaRandom
{
    /// <summary>
    /// Every Value and Range call draws from this delegate, so it sets the sequence.
    /// </summary>
    public TequilaRandom(RandomValueDelegate random)
    {
        nextValue = random;
    }

    public static TequilaRandom Main
    {
        get
        {
            if (mainRandom == null)
            {
                mainRandom = new TequilaRandom();
            }

            return mainRandom;
        }
    }

    public T Value<T>() where T : IConvertible
    {
        if (typeof(T) == typeof(int))
        {
            return (T)(object)nextValue();
        }
        else if (typeof(T) == typeof(float))
        {
            // The raw int is divided by int.MaxValue and passed through MathHelper.Bound with
            // limits 0 and 1.
            return (T)(object)MathHelper.Bound(nextValue() / (float)int.MaxValue, 0, 1);
        }
        else if (typeof(T) == typeof(double))
        {
            // Computed in float and then widened, so the result carries only float precision.
            return (T)(object)(double)MathHelper.Bound(nextValue() / (float)int.MaxValue, 0, 1);
        }
        else if (typeof(T) == typeof(byte))
        {
            return (T)(object)(byte)(nextValue() % (byte.MaxValue));
        }
        else if (typeof(T).IsEnum)
        {
            Array values = Enum.GetValues(typeof(T));
            // The raw value picks an index by modulo, so with three enum values a draw of 7
            // selects index 1.
            return (T)values.GetValue(nextValue() % values.Length);
        }
        else if (typeof(T) == typeof(bool))
        {
            // Even draws give true, odd draws give false.
            return (T)(object)(nextValue() % 2 == 0);
        }
        else
        {
            return (T)(object)(nextValue());
        }
    }

    public T Range<T>(T min, T max) where T : IConvertible
    {
        if (typeof(T) == typeof(int))
        {
            int minValue = (int)(object)min;
            int maxValue = (int)(object)max;
            // Both ends are included: for min 2 and max 5 the span is 4, and a draw of 10 gives 2
            // + 10 % 4 = 4.
            int value = minValue + nextValue() % (maxValue - minValue + 1);
            return (T)(object)value;
        }
        else if (typeof(T) == typeof(float))
        {
            float minValue = (float)(object)min;
            float maxValue = (float)(object)max;
            // Scales a unit value from Value<float> into the interval, so min 1, max 3 and a unit
            // of 0.25 give 1.5.
            float value = minValue + Value<float>() * (maxValue - minValue);
            return (T)(object)value;
        }
        else if (typeof(T) == typeof(byte))
        {
            byte minValue = (byte)(object)min;
            byte maxValue = (byte)(object)max;
            byte value = (byte)(minValue + nextValue() % (maxValue - minValue + 1));
            return (T)(object)value;
        }
        else if (typeof(T) == typeof(double))
        {
            double minValue = (double)(object)min;
            double maxValue = (double)(object)max;
            double value = minValue + Value<double>() * (maxValue - minValue);
            return (T)(object)value;
        }
        else
        {
            // Other types receive the boxed raw int, cast to T.
            return (T)(object)nextValue();
        }
    }

    private static TequilaRandom mainRandom;
    private RandomValueDelegate nextValue;
    private System.Random random;
}
