using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// A pause the writer makes after a character, timeSpeed times as long as writing one character,
/// unless the next character is in ignoreRuleIfNext.
/// </summary>
[Serializable]
public class CharWroteRule
{
    public char character;
    public float timeSpeed;
    public List<char> ignoreRuleIfNext = new List<char>();
}

/// <summary>
/// Typewriter for a text component: writes a text a character at a time, in scaled time, at
/// defaultTextVelocity characters per second. A key pressed while writing speeds the rest of the
/// text up by inputSpeedFactor; SkipNarration writes it at once. Rich text tags are written whole.
/// </summary>
public class TextWriter
{
    private readonly TextMeshProUGUI text;
    private readonly CharWroteRule[] rules;
    private readonly float inputSpeedFactor;
    private float velocity;
    private bool skip;

    public TextWriter(TextMeshProUGUI text, CharWroteRule[] rules, float defaultTextVelocity, float inputSpeedFactor = 1f)
    {
        this.text = text;
        this.rules = rules ?? new CharWroteRule[0];
        this.inputSpeedFactor = inputSpeedFactor;
        velocity = defaultTextVelocity;
    }

    public IEnumerator WriteText(string message) => WriteText(message, velocity);

    public IEnumerator WriteText(string message, float speed)
    {
        message = message ?? "";
        skip = false;
        var hurry = false;
        var wait = 0f;
        for (var i = 0; i < message.Length && !skip; i++)
        {
            if (message[i] == '<' && message.IndexOf('>', i) > 0)
                i = message.IndexOf('>', i);
            text.text = message.Substring(0, i + 1);
            wait += (1 + GetPause(message, i)) / Mathf.Max(speed, 0.01f);
            while (wait > 0 && !skip)
            {
                yield return null;
                hurry |= Input.anyKeyDown;
                wait -= Time.deltaTime * (hurry ? inputSpeedFactor : 1f);
            }
        }
        text.text = message;
    }

    public void SetSpeed(float speed)
    {
        velocity = speed;
    }

    public void Clear()
    {
        text.text = "";
    }

    public void SkipNarration()
    {
        skip = true;
    }

    private float GetPause(string message, int index)
    {
        foreach (var rule in rules)
        {
            if (rule.character == message[index] && !(index + 1 < message.Length && rule.ignoreRuleIfNext != null && rule.ignoreRuleIfNext.Contains(message[index + 1])))
                return rule.timeSpeed;
        }
        return 0;
    }
}
