/*
 * Base class for chat entries that are shown for a reading time set by each subclass. Each
 * instance gets a new Guid, and equality and hashing rest only on that Guid, so two entries with
 * the same text are still distinct. The stored text can be a localization key, which is resolved
 * through a shared service each time Message is read.
 */
using Sirenix.OdinInspector;
using System;
using System.Collections.Generic;
using TwitchChatter;
using UnityEngine;

public abstract class ChatData : ITwitchChat
{
    public static readonly string KeyPrefix = "Key://";
    /// <summary>
    /// Static and filled lazily by the first constructor that takes a requester; the parameterless
    /// constructor does not fetch it.
    /// </summary>
    private static ILocalizationService localization;
    public Action onLocalizeEvent;
    protected string message;
    public bool hideAutomatically { get; private set; }
    public Guid Guid { get; private set; }
    public virtual GameObject Requester { get; private set; }
    public ChatImportances importance { get; protected set; }
    public virtual string Message {
        get
        {
            if (message.Contains(KeyPrefix))
            {
                return localization.GetLocalizedString(message.Substring(KeyPrefix.Length));
            }
            else return message;
        }
        set
        {
            message = value;
        }
    }
    public abstract float TimeReading { get; }

    /// <summary>
    /// Chaining to this() gives the instance its Guid before the remaining fields are set.
    /// </summary>
    public ChatData(GameObject requester, string message = "", bool hideAutomatically = false) : this()
    {
        GetLocalizationIfNull();
        Requester = requester;
        this.message = message;
        this.hideAutomatically = hideAutomatically;
    }

    private void GetLocalizationIfNull()
    {
        if (localization == null)
        {
            localization = Atto.Core.Get<ILocalizationService>();
        }
    }

    public ChatData()
    {
        Guid = Guid.NewGuid();
    }

    public override bool Equals(object obj)
    {
        ChatData item = obj as ChatData;

        if (item != null)
        {
            return Guid.Equals(item.Guid);
        }

        return false;
    }

    public override int GetHashCode()
    {
        return -737073652 + EqualityComparer<Guid>.Default.GetHashCode(Guid);
    }

    public virtual bool IsTwitchMessage()
    {
        return false;
    }

    public virtual TwitchChatMessage GetMessage()
    {
        // Throws unless a subclass overrides it, so callers should check IsTwitchMessage first.
        throw new Exception("This is not a Twitch chat data");
    }
}
