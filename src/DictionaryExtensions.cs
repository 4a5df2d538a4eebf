/*
 * Formats a dictionary as one tab-indented key = value line per entry inside braces, for logging.
 */
using System.Collections.Generic;
using System.Linq;

public static class DictionaryExtensions
{

    public static string ToDebugString<TKey, TValue>(this IDictionary<TKey, TValue> dictionary)
    {
        return "{\n" + string.Join("\n", dictionary.Select(kv => "\t" + kv.Key + " = " + kv.Value).ToArray()) + "\n}";
    }
}
