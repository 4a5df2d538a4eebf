// Stand-in for I2 Localization's components and LocalizedString (I2.Loc).
using System;
using UnityEngine;

namespace I2.Loc
{
    /// <summary>A serialized term; converts to its translation with the global parameters applied.</summary>
    [Serializable]
    public struct LocalizedString
    {
        public string mTerm;

        public static implicit operator string(LocalizedString s) => s.ToString();

        public override string ToString()
        {
            if (string.IsNullOrEmpty(mTerm)) return "";
            var text = LocalizationManager.GetTranslation(mTerm);
            LocalizationManager.ApplyLocalizationParams(ref text);
            return text;
        }
    }

    /// <summary>Localizes its GameObject's text: TermPrefix + translation of Term + TermSuffix.</summary>
    public class Localize : MonoBehaviour
    {
        [SerializeField] string mTerm;
        public string TermPrefix;
        public string TermSuffix;

        public string Term
        {
            get => mTerm;
            set { mTerm = value; OnLocalize(true); }
        }

        protected virtual void OnEnable() => OnLocalize();

        public void OnLocalize(bool Force = false)
        {
            if (string.IsNullOrEmpty(mTerm)) return;
            var text = TermPrefix + LocalizationManager.GetTranslation(mTerm) + TermSuffix;
            LocalizationManager.ApplyLocalizationParams(ref text);
            var tmp = GetComponent<TMPro.TMP_Text>();
            if (tmp != null) tmp.text = text;
        }
    }

    /// <summary>Base of a global parameter provider: registered while enabled.</summary>
    public class RegisterGlobalParameters : MonoBehaviour
    {
        protected virtual void OnEnable()
        {
            if (!LocalizationManager.ParamManagers.Contains(this)) LocalizationManager.ParamManagers.Add(this);
        }

        protected virtual void OnDisable() => LocalizationManager.ParamManagers.Remove(this);

        public virtual string GetParameterValue(string ParamName) => null;
    }
}
