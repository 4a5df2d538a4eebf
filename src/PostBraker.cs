/*
 * Breakable sign that, when damaged, splits its chat text across two other signs. OnDamageApplied
 * turns off its own collider and chat. It writes the first half of the localized text to the left
 * sign with a trailing ellipsis and the second half to the right sign with a leading one. Both
 * halves are rebuilt on every localization change and filtered through the character exclusions in
 * array order.
 */
using System;
using System.Text;
using UnityEngine;
using Sirenix.OdinInspector;
using Sirenix.Serialization;

public class PostBraker : Braker
{
    /// <summary>
    /// Shared by all instances; the first Awake fetches it.
    /// </summary>
    private static ILocalizationService localization;

    public GameObject SignMessageLeft;
    public GameObject SignMessageRight;

    public AudioSource audioSource;

    [OdinSerialize]
    public CharacterExclussion[] excludedCharacters;

    DisplayChat displayChat;
    DisplayChat leftDisplay;
    DisplayChat rightDisplay;

    protected override void Awake()
    {
        base.Awake();
        if (localization == null)
            localization = Atto.Core.Get<ILocalizationService>();
    }

    protected override void OnDamageApplied()
    {
        displayChat = GetComponent<DisplayChat>();

        leftDisplay = SignMessageLeft.GetComponent<DisplayChat>();
        rightDisplay = SignMessageRight.GetComponent<DisplayChat>();

        string message = displayChat.TextToDisplay;

        GetComponent<Collider2D>().enabled = false;
        displayChat.enabled = false;

        GenerateStrings();

        localization.onLocalizeEvent += GenerateStrings;

        leftDisplay.onLocalizationChange = GenerateLeft;
        rightDisplay.onLocalizationChange = GenerateRigth;

        audioSource.Play();
    }

    private void GenerateRigth()
    {
        string text = displayChat.localizedString;
        // Splits at Length / 2: with a length of 7 the left sign gets 3 characters and the right
        // gets 4.
        var split = text.Substring(text.Length / 2);

        string s = ExcludeCharacters(split);

        rightDisplay.TextToDisplay = "..." + s;
    }

    private void GenerateLeft()
    {
        string text = displayChat.localizedString;
        var split = text.Substring(0, text.Length / 2);
        string s = ExcludeCharacters(split);

        leftDisplay.TextToDisplay = s + "...";
    }


    private void GenerateStrings()
    {
        GenerateLeft();
        GenerateRigth();
    }

    private string ExcludeCharacters(string s)
    {
        StringBuilder sb = new StringBuilder(s);

        // Exclusions apply in order, so an indexed exclusion sees the text after earlier removals.
        foreach (var characterExclussion in excludedCharacters)
        {
            sb = characterExclussion.ApplyExclussion(sb);
        }
        return sb.ToString();
    }

    private void OnDestroy()
    {
        // Drops the subscription on the shared service so a destroyed sign is not called on later
        // language changes.
        localization.onLocalizeEvent -= GenerateStrings;
    }

    public class CharacterExclussion
    {
        public char character;

        public virtual StringBuilder ApplyExclussion(StringBuilder sb)
        {
            // Removes every occurrence of the character.
            return sb.Replace(character.ToString(), "");
        }
    }

    public class IndexedCharacterExclussion : CharacterExclussion
    {
        public int index;
        public override StringBuilder ApplyExclussion(StringBuilder sb)
        {
            // Removes only the character at index, and only if it matches; an index past the end
            // leaves the text unchanged.
            if (index >= sb.Length || sb[index] != character)
                return sb;

            return sb.Remove(index, 1);
        }
    }
}
