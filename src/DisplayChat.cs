/*
 * Shows a chat message while the hero stands in this trigger, as long as chat is enabled and every
 * requirement passes. The message is built once, on first display, as a timed, reading-time or
 * untimed chat depending on playOnce and overridePlayOnceTime, and is reused after that. Its text
 * is either the raw TextToDisplay or the localization term prefixed with ChatData.KeyPrefix.
 * Leaving the trigger, disabling or destroying the component hides the message unless its
 * importance is above High.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using System;
using UnityEngine;
using UnityEngine.Events;
using Sirenix.OdinInspector;
using System.Collections.Generic;

public class DisplayChat : SerializedMonoBehaviour
{    
    private string textToDisplay;
    public I2.Loc.LocalizedString localizedString;
    public string TextToDisplay
    {
        get
        {
            return textToDisplay;
        }
        set
        {
            // Setting the text also updates an already built chat, so a message on screen follows
            // later changes.
            textToDisplay = value;
            RefreshChatDataString();
        }
    }
    private bool visible;
    public AudioSource audioSource;
    public GameObject speaker;

    public List<ITriggerRequirement> chatRequirements = null;

    // Private
    private static readonly string isKeyPrefix;

    public bool playOnce;
    public float overridePlayOnceTime;
    public bool useString;
    public Action onLocalizationChange;

    private void RefreshChatDataString()
    {
        if(chatData != null)
        {
            chatData.Message = textToDisplay;
        }
    }

    private ChatData chatData = null;
    private ChatData GetChatData()
    {
        if (chatData == null)
        {
            // The chat kind is fixed when it is first built, so changing playOnce or
            // overridePlayOnceTime afterwards has no effect on it.
            if (playOnce)
            {
                if (overridePlayOnceTime > 0f)
                {
                    chatData = new TimedChatData(GetRequester(), overridePlayOnceTime, GetString());
                }
                else
                {
                    chatData = new LinearCalulatedTimeReadingChatData(GetRequester(), GetString(), 1f, 0.15f);
                }
            }
            else
            {
                chatData = new WithoutTimeReadingChatData(GetRequester(), GetString());
            }

            chatData.onLocalizeEvent = onLocalizationChange;
        }
        return chatData;
    }

    private string GetString()
    {
        if (useString)
        {
            return textToDisplay;
        }
        else
        {
            return ChatData.KeyPrefix + localizedString.mTerm;
        }
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (ChatManager.Enabled && !visible && collision.GetComponent<Hero>() != null && FullfillsRequirements())
        {
            if (playOnce)
            {
                // With playOnce the dialog shows only while numberOfPlays is zero, so only the
                // first entry displays it.
                if (numberOfPlays <= 0)
                {
                    DisplayDialog();
                }
            }
            else
            {
                DisplayDialog();
            }
        }
    }

    int numberOfPlays = 0;

    void OnTriggerExit2D(Collider2D collision)
    {
        if (visible && collision.GetComponent<Hero>() != null)
        {
            visible = false;
            HideMessage();
        }
    }

    private void OnDisable()
    {
        HideMessage();
    }

    private void OnDestroy()
    {
        HideMessage();
    }

    private bool FullfillsRequirements()
    {
        // A null list passes. An empty list passes too, because the loop finds no failing
        // requirement.
        if(chatRequirements == null)
        {
            return true;
        }

        bool fullfils = true;
        foreach (ITriggerRequirement requirement in chatRequirements)
        {
            if (!requirement.CheckRequirement())
            {
                fullfils = false;
                break;
            }
        }
        return fullfils;
    }

    void DisplayDialog()
    {
        numberOfPlays++;

        visible = true;

        ChatManager.DisplayMessage(GetChatData());
        if (audioSource != null)
        {
            audioSource.Play();
        }
    }

    GameObject GetRequester()
    {
        // The speaker defaults to this object when none is assigned.
        return speaker != null ? speaker : gameObject;
    }

    private void HideMessage()
    {
        // There is nothing to hide before the first display, and chats above High importance are
        // left showing.
        if (chatData != null && chatData.importance <= ChatImportances.High)
        {
            ChatManager.HideMessage(GetChatData());
        }
    }
}
