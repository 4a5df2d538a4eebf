/*
 * Watches keyboard input each frame, keeps a rolling buffer of typed letters and minus signs, and
 * fires the action of any registered code found inside that buffer. Codes can also be fired
 * directly by exact name through InvokeCheat. Awake must build the list of watched keys before
 * Update reads it.
 */
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

public class CheatCodes : SerializedMonoBehaviour
{
    [OdinSerialize]
    Dictionary<string, Action> cheatCodes = new Dictionary<string, Action>();
    [SerializeField]
    int maxBufferCapacity;

    StringBuilder buffer = new StringBuilder();
    KeyCode[] keyCodes;
    char keyPressed;

    void Awake()
    {
        RegisterValidKeyCodes();
    }

    void Update()
    {
        ProcessInput();
    }

    void ProcessInput()
    {
        if(Input.anyKeyDown && GetKeyValidPressed(out keyPressed))
        {
            AddCharToBuffer(keyPressed);
            CheckCurrentBuffer();            
        }
    }

    public void InvokeCheat(string code)
    {
        foreach (var key in cheatCodes.Keys)
        {
            if (code == key)
            {
                cheatCodes[key]?.Invoke();
                Debug.Log($"Cheat Code {key} activated!!");
            }
        }
    }

    /// <summary>
    /// Matching is by substring, so extra keys typed before a code still trigger it. The string is
    /// taken before the loop, so after the buffer is cleared any other code in that same string
    /// still fires in this pass.
    /// </summary>
    private void CheckCurrentBuffer()
    {
        string bufferString = buffer.ToString();
        foreach(var key in cheatCodes.Keys)
        {
            if(bufferString.Contains(key))
            {
                cheatCodes[key]?.Invoke();
                Debug.Log($"Cheat Code {key} activated!!");
                buffer.Clear();
            }
        }        
    }

    /// <summary>
    /// Keeps only the last maxBufferCapacity characters: with a capacity of 5, typing ABCDEF leaves
    /// BCDEF. A code longer than the capacity can therefore never match.
    /// </summary>
    private void AddCharToBuffer(char keyPressed)
    {
        buffer.Append(keyPressed);
        if(buffer.Length > maxBufferCapacity)        
        {
            buffer.Remove(0, 1);
        }
    }

    /// <summary>
    /// Returns only the first watched key found down this frame, in keyCodes order, so at most one
    /// character is added per frame.
    /// </summary>
    bool GetKeyValidPressed(out char pressed)
    {
        for(int i = 0; i < keyCodes.Length; i++)
        {
            if(Input.GetKeyDown(keyCodes[i]))
            {
                pressed = ConvertKey(keyCodes[i]);
                return true;
            }
        }

        pressed = '\0';
        return false;
    }

    char ConvertKey(KeyCode key)
    {
        if(key == KeyCode.Minus)
        {
            return '-';
        }

        // Letter key codes are named by a single capital letter, so codes in the dictionary must
        // be written in uppercase to match.
        return key.ToString()[0];
    }

    void RegisterValidKeyCodes()
    {
        // Selects the KeyCode values whose name is exactly one capital letter, A to Z.
        var regex = new Regex("^[A-Z]$");
        var lettersKeyCodes = Enum.GetValues(typeof(KeyCode)).Cast<KeyCode>().Where(key => regex.IsMatch(key.ToString())).ToList();
        lettersKeyCodes.Add(KeyCode.Minus);
        keyCodes = lettersKeyCodes.ToArray();
    }
}
