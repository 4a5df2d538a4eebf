/*
 * Evaluates a comparison operator by testing the sign of a.CompareTo(b). For example, 3 LessThan 5
 * gives a negative result, so it returns true. The value a must be non-null because CompareTo is
 * called on it.
 */
using System;

public static class ComparatorUtils
{
    public static bool Compare(IComparable a, ComparatorType comparator, IComparable b)
    {
        switch (comparator)
        {
            case ComparatorType.Equals:
                return a.CompareTo(b) == 0;
            case ComparatorType.LessThan:
                return a.CompareTo(b) < 0;
            case ComparatorType.MoreThan:
                return a.CompareTo(b) > 0;
            case ComparatorType.NotEquals:
                return a.CompareTo(b) != 0;
            case ComparatorType.MoreThanEquals:
                return a.CompareTo(b) >= 0;
            case ComparatorType.LessThanEquals:
                return a.CompareTo(b) <= 0;
        }
        // Any operator value not matched above yields false.
        return false;
    }
}
