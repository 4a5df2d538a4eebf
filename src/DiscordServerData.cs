using System;

/// <summary>
/// The remote data DiscordJoiner fetches: the server's invite address.
/// </summary>
[Serializable]
public class DiscordServerData
{
    public string url;
}
