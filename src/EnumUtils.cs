/*
 * Reads an enum's declared values through Enum.GetValues. T must be an enum type, or GetValues
 * throws ArgumentException at run time.
 */
using System;

public static class EnumUtils
{

    public static int Count<T>() where T : struct
    {
        return Enum.GetValues(typeof(T)).Length;
    }

    public static T[] GetValues<T>() where T : struct
    {
        var values = Enum.GetValues(typeof (T));
        T[] enumValues = new T[values.Length];
        int i = 0;
        foreach(T t in values)
        {
            enumValues[i++] = t;
        }
        return enumValues;
    }

}
