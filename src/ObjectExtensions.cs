using System;
using System.Globalization;

public static class ObjectExtensions
{
    /// <summary>
    /// A decoded JSON value (MiniJSON gives every number as a double) as an int, rounded to the
    /// nearest. A null or a value that is not a number gives 0, unless strict is set, in which case
    /// it throws.
    /// </summary>
    public static int AsInt(this object obj, bool strict)
    {
        if (obj == null && strict)
            throw new ArgumentNullException("obj");

        try
        {
            return Convert.ToInt32(obj, CultureInfo.InvariantCulture);
        }
        catch (Exception)
        {
            if (strict)
                throw;
            return 0;
        }
    }
}
