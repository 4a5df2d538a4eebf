using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RSG;
using UnityEngine;

/// <summary>
/// IDataBase over one file: a JSON object of every id and its value as JSON. The file is read once
/// at construction and written whole on every Save and RemoveKeys.
/// </summary>
public class BinaryFileDatabase : IDataBase
{
    /// <summary>
    /// Text that looks like a date stays text, so strings read back exactly as they were saved.
    /// </summary>
    private static readonly JsonSerializerSettings ReadSettings = new JsonSerializerSettings { DateParseHandling = DateParseHandling.None };

    private readonly string path;
    private readonly Dictionary<string, JToken> entries = new Dictionary<string, JToken>();

    public BinaryFileDatabase(string path)
    {
        this.path = path;
        if (File.Exists(path))
            entries = JsonConvert.DeserializeObject<Dictionary<string, JToken>>(File.ReadAllText(path), ReadSettings);
    }

    /// <summary>
    /// As PlayerPrefsDataBase: a value that cannot be serialized is only logged, and the previous
    /// value for that id stays.
    /// </summary>
    public void Save<T>(string id, T value)
    {
        try
        {
            entries[id] = value == null ? JValue.CreateNull() : JToken.FromObject(value);
        }
        catch (JsonException e)
        {
            Debug.LogError(e);
            return;
        }
        Write();
    }

    /// <summary>
    /// As PlayerPrefsDataBase: a missing id gives defaultValue, or rejects when that is null.
    /// </summary>
    public IPromise<T> Load<T>(string id, T defaultValue = default)
    {
        var promise = new Promise<T>();
        if (entries.TryGetValue(id, out var token))
        {
            try
            {
                promise.Resolve(token.ToObject<T>());
            }
            catch (Exception e)
            {
                promise.Reject(e);
            }
        }
        else if (defaultValue != null)
            promise.Resolve(defaultValue);
        else
            promise.Reject(new ArgumentException($"Entry with id '{id}' not found in database."));

        return promise;
    }

    public IPromise<bool> HasEntry(string id)
    {
        var promise = new Promise<bool>();
        promise.Resolve(entries.ContainsKey(id));
        return promise;
    }

    /// <summary>
    /// The ids that start with prefix.
    /// </summary>
    public List<string> GetKeysWith(string prefix)
    {
        return entries.Keys.Where(key => key.StartsWith(prefix, StringComparison.Ordinal)).ToList();
    }

    public void RemoveKeys(List<string> keys)
    {
        foreach (var key in keys)
            entries.Remove(key);
        Write();
    }

    private void Write()
    {
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, JsonConvert.SerializeObject(entries, Formatting.Indented));
    }
}
