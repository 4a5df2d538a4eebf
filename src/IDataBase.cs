/*
 * Key-value persistence contract: saves are synchronous, loads are promises with a default value,
 * and keys can be listed by prefix and then removed.
 */
using RSG;
using System.Collections.Generic;

public interface IDataBase
{
    void Save<T>(string id, T value);
    IPromise<T> Load<T>(string id, T defaultValue = default);
    IPromise<bool> HasEntry(string id);

    List<string> GetKeysWith(string prefix);
    void RemoveKeys(List<string> keys);
}
