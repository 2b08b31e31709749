using System.Collections.Generic;

public static class DictionaryExtensions
{
    /// <summary>
    /// The value at key as an int (see ObjectExtensions.AsInt). A missing key gives 0, unless strict
    /// is set, in which case it throws.
    /// </summary>
    public static int getInt(this Dictionary<string, object> dict, string key, bool strict)
    {
        object value;
        if (!dict.TryGetValue(key, out value) && strict)
            throw new KeyNotFoundException(key);
        return value.AsInt(strict);
    }
}
