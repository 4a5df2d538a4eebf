/*
 * One language cell in the language picker. Setup stores the picker and language code and loads
 * the matching flag sprite. A click on the cell's ButtonContentPusher sends the code back to the
 * picker, so Setup must run before the cell is clicked.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(ButtonContentPusher))]
public class FlagCellController : MonoBehaviour
{
    [SerializeField] private Image flag;

    private LanguageSelectionController controller;
    private string languageCode;

    private static readonly string FlagsFormat = "Localization/Flags/{0}";

    private void Awake()
    {
        GetComponent<ButtonContentPusher>().onClick.AddListener(() =>
        {
            SetLanguage();
        });
    }

    private void SetLanguage()
    {
        controller.SetLanguage(languageCode);
    }

    public void Setup(LanguageSelectionController controller, string langCode) 
    {
        this.controller = controller;
        languageCode = langCode;
        SetFlag();
    }

    private void SetFlag() 
    {
        // Uses the last two characters, lowercased: "en-US" gives "us" and loads
        // "Localization/Flags/us" from Resources. A code shorter than two characters makes
        // Substring throw.
        var code = languageCode.Substring(languageCode.Length - 2).ToLower();
        
        flag.sprite = Resources.Load<Sprite>(string.Format(FlagsFormat, code));
    }
}
