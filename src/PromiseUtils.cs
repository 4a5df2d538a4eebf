using RSG;

/// <summary>
/// Promises that are already resolved, so callbacks added to them run at once.
/// </summary>
public static class PromiseUtils
{
    public static IPromise CreateDummyPromise()
    {
        var promise = new Promise();
        promise.Resolve();
        return promise;
    }

    public static IPromise<T> CreateDummyPromise<T>(T value)
    {
        var promise = new Promise<T>();
        promise.Resolve(value);
        return promise;
    }
}
