// Stand-in for TextMesh Pro (TMPro): text components hold their text and settings; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_FontAsset : ScriptableObject { }

    /// <summary>The sprites a text draws for its sprite tags, known here by their names.</summary>
    public class TMP_SpriteAsset : ScriptableObject
    {
        [SerializeField] private List<string> spriteNames;

        /// <summary>The index of the sprite with that name, -1 when the asset has none.</summary>
        public int GetSpriteIndexFromName(string name) => spriteNames.IndexOf(name);
    }

    public class TMP_Text : MaskableGraphic
    {
        public virtual string text { get; set; } = "";
        public float fontSize { get; set; } = 36f;
        public TMP_SpriteAsset spriteAsset { get; set; }
    }

    public class TextMeshProUGUI : TMP_Text { }
}
