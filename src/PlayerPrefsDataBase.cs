/*
 * Implements IDataBase on Unity PlayerPrefs, storing every id under "db_" followed by the id.
 * Floats, ints and strings use the native PlayerPrefs calls, and any other type is stored as a
 * JSON string. Promises are resolved before they are returned. Key enumeration and removal throw
 * NotSupportedException.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using RSG;
using UnityEngine;

public class PlayerPrefsDataBase : IDataBase
{
    private static readonly string IdFormat = "db_{0}";

    public void Save<T>(string id, T value)
    {
        Type type = typeof(T);
        string finalId = string.Format(IdFormat, id);

        // The check is on the exact type T, so a bool, for example, goes through JSON and is
        // stored as "true" or "false".
        if(type == typeof(float))
            PlayerPrefs.SetFloat(finalId, (float)(object)value);
        else if(type == typeof(int))
            PlayerPrefs.SetInt(finalId, (int)(object)value);
        else if(type == typeof(string))
            PlayerPrefs.SetString(finalId, (string)(object)value);
        else
        {
            try
            {
                var json = JsonConvert.SerializeObject(value);
                PlayerPrefs.SetString(finalId, json);
            }
            catch (Exception e)
            {
                // A serialization failure is only logged: nothing is written and the caller is not
                // told.
                Debug.Log(e);
            }
        }
    }

    public IPromise<T> Load<T>(string id, T defaultValue = default)
    {
        var promise = new Promise<T>();

        string finalId = string.Format(IdFormat, id);
        // On a missing key, value-type defaults are never null, so Load<int> resolves 0, while
        // Load<string> with a null default rejects with ArgumentException.
        if (PlayerPrefs.HasKey(finalId))
        {
            // Reading branches on T the same way Save does, so an entry must be loaded with the
            // type it was saved with.
            Type type = typeof(T);
            if (type.Equals(typeof(float)))
            {
                var res = PlayerPrefs.GetFloat(finalId);
                promise.Resolve((T)(object)res);
            }
            else if(type.Equals(typeof(int)))
            {
                var res = PlayerPrefs.GetInt(finalId);
                promise.Resolve((T)(object)res);
            }
            else if(type.Equals(typeof(string)))
            {
                var res = PlayerPrefs.GetString(finalId);
                promise.Resolve((T)(object)res);
            }
            else
            {
                var res = PlayerPrefs.GetString(finalId);
                try
                {
                    var deserializedVersion = JsonConvert.DeserializeObject<T>(res);
                    promise.Resolve(deserializedVersion);
                }
                catch (Exception e)
                {
                    promise.Reject(e);
                }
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

        string finalId = string.Format(IdFormat, id);
        promise.Resolve(PlayerPrefs.HasKey(finalId));
        return promise;
    }

    public List<string> GetKeysWith(string prefix)
    {
        throw new NotSupportedException("PlayerPrefs cannot enumerate its keys.");
    }

    public void RemoveKeys(List<string> keys)
    {
        throw new NotSupportedException("PlayerPrefs cannot enumerate its keys.");
    }
}
