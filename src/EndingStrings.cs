/// <summary>
/// An ending's texts in the current language.
/// </summary>
public class EndingStrings
{
    public string title;
    public string narration;
    public string hint;
    public string nextItroText;
}
