/// <summary>
/// Fills every slot with one value in place and returns the same array for chaining.
/// </summary>
public static class ArrayExtensions
{
    public static T[] Populate<T>( this T[] array, T elem ) {
        for ( int i = 0; i < array.Length; i++ ) {
            array[i] = elem;
        }

        return array;
    }
}
