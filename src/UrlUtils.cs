using System;
using System.Collections;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using RSG;
using UnityEngine;

/// <summary>
/// Fetches JSON resources by address. With the GAME_URL_ROOT setting (a folder or an address on
/// this machine) a resource is fetched by its file name under that root instead.
/// </summary>
public static class UrlUtils
{
    public const string RootSetting = "GAME_URL_ROOT";
    private static readonly HttpClient client = new HttpClient();

    /// <summary>
    /// The runner's coroutine waits for the download, so the promise settles on the frame loop.
    /// </summary>
    public static IPromise<T> GetResource<T>(string resource, MonoBehaviour runner)
    {
        var promise = new Promise<T>();
        runner.StartCoroutine(Fetch(Locate(resource), promise));
        return promise;
    }

    /// <summary>
    /// The address fetched for a resource under the current setting.
    /// </summary>
    public static string Locate(string resource)
    {
        string root = Environment.GetEnvironmentVariable(RootSetting);
        return string.IsNullOrEmpty(root) ? resource : root.TrimEnd('/', '\\') + "/" + Path.GetFileName(new Uri(resource).AbsolutePath);
    }

    private static IEnumerator Fetch<T>(string address, Promise<T> promise)
    {
        Task<string> download = Uri.TryCreate(address, UriKind.Absolute, out Uri uri) && !uri.IsFile
            ? client.GetStringAsync(uri)
            : ReadFile(uri != null ? uri.LocalPath : address);
        while (!download.IsCompleted)
            yield return null;

        if (download.IsFaulted)
            promise.Reject(download.Exception.GetBaseException());
        else
        {
            try
            {
                promise.Resolve(JsonConvert.DeserializeObject<T>(download.Result));
            }
            catch (JsonException e)
            {
                promise.Reject(e);
            }
        }
    }

    /// <summary>
    /// A file on this machine is read at once.
    /// </summary>
    private static Task<string> ReadFile(string path)
    {
        try
        {
            return Task.FromResult(File.ReadAllText(path));
        }
        catch (Exception e)
        {
            return Task.FromException<string>(e);
        }
    }
}
