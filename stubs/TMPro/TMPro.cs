// Stand-in for TextMesh Pro (TMPro): text components hold their text and settings; nothing is drawn.
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_FontAsset : ScriptableObject { }

    public class TMP_SpriteAsset : ScriptableObject { }

    public class TMP_TextInfo
    {
        /// <summary>Characters of the text with rich-text tags removed.</summary>
        public int characterCount;
    }

    public class TMP_Text : MaskableGraphic
    {
        static readonly Regex Tags = new Regex("<[^>]*>");
        readonly TMP_TextInfo info = new TMP_TextInfo();
        public virtual string text { get; set; } = "";
        public float fontSize { get; set; } = 36f;
        /// <summary>How many characters are shown, as a typewriter effect sets it.</summary>
        public int maxVisibleCharacters { get; set; } = 99999;
        public TMP_TextInfo textInfo { get { ForceMeshUpdate(); return info; } }
        public void ForceMeshUpdate() => info.characterCount = Tags.Replace(text ?? "", "").Length;
    }

    public class TextMeshProUGUI : TMP_Text { }
}
