using System;

/// <summary>
/// A value that raises onValueChanged with the new value on every assignment.
/// </summary>
public class Observable<T>
{
    private T value;

    public event Action<T> onValueChanged;

    public T Value
    {
        get => value;
        set
        {
            this.value = value;
            onValueChanged?.Invoke(value);
        }
    }
}
