/*
 * ToSnakeCase turns MinionCount into minion_count by adding an underscore before each non-initial
 * capital, then lowercasing; FirstCharToUpper returns empty for null or empty input.
 */
using System.Linq;
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;


public static class StringExtensions
{
    public static string ToSnakeCase(this string input)
    {
        return string.Concat(input.Select((x, i) => i > 0 && char.IsUpper(x) ? "_" + x.ToString() : x.ToString())).ToLower();
    }
    
    public static string FirstCharToUpper(this string input)
    {
        if (input == null) return "";
        if (input.Length == 0) return "";
  
        return input.First().ToString().ToUpper() + input.Substring(1);
    }
}
