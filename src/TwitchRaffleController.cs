using System.Collections.Generic;
using Atto;
using RSG;
using TwitchChatter;
using UnityEngine;

/// <summary>
/// The raffle the telephone cabin holds among the Twitch chat: while it is open every viewer who
/// writes enters (only subscribers if the options say so); closing it draws the viewer who will
/// speak through the hero.
/// </summary>
public class TwitchRaffleController : MonoBehaviour
{
    private readonly List<string> entrants = new List<string>();
    private TwitchService twitch;

    public RaffleState State { get; private set; }

    private void Awake()
    {
        twitch = Core.Get<TwitchService>();
        TwitchChatClient.MessageReceived += OnMessage;
    }

    private void OnDestroy()
    {
        TwitchChatClient.MessageReceived -= OnMessage;
    }

    public void TryToJoinChannel()
    {
        twitch.JoinChannel();
    }

    /// <summary>
    /// Opens only while the integration is on.
    /// </summary>
    public void OpenRaffle()
    {
        if (twitch.enabled)
        {
            entrants.Clear();
            State = RaffleState.Open;
        }
    }

    /// <summary>
    /// Resolves once the winner, if anyone entered, speaks through the hero.
    /// </summary>
    public IPromise CloseRaffle()
    {
        if (State == RaffleState.Open && twitch.enabled && entrants.Count > 0)
            twitch.SetUserChating(entrants[Random.Range(0, entrants.Count)]);
        State = RaffleState.Closed;
        return PromiseUtils.CreateDummyPromise();
    }

    private void OnMessage(TwitchChatMessage message)
    {
        if (State == RaffleState.Open && (message.isSubscriber || !twitch.SubscribersOnly) && !entrants.Contains(message.userName))
            entrants.Add(message.userName);
    }
}
