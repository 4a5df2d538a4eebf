// Stand-in for Odin Inspector (Sirenix.OdinInspector, Sirenix.Serialization): editor attributes and the serialized bases, no behaviour.
using System;
using UnityEngine;

namespace Sirenix.OdinInspector
{
    /// <summary>
    /// This is a plain MonoBehaviour, so fields marked OdinSerialize, or of types Unity cannot
    /// serialize, are not saved. Odin's SerializedMonoBehaviour serializes those itself.
    /// </summary>
    public class SerializedMonoBehaviour : MonoBehaviour { }

    /// <summary>
    /// These constructors discard their arguments and no drawer reads them, so none of these
    /// attributes changes the inspector. Odin keeps such arguments on the attribute and draws from
    /// them.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class TitleAttribute : Attribute { public TitleAttribute(string title) { } }

    [AttributeUsage(AttributeTargets.All)]
    public class ButtonAttribute : Attribute { public ButtonAttribute() { } public ButtonAttribute(string name) { } }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class FoldoutGroupAttribute : Attribute { public FoldoutGroupAttribute(string groupName) { } }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class HorizontalGroupAttribute : Attribute
    {
        public float LabelWidth, Width;
        public HorizontalGroupAttribute() { }
        public HorizontalGroupAttribute(string group) { }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class VerticalGroupAttribute : Attribute { public VerticalGroupAttribute(string group) { } }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class ShowIfAttribute : Attribute { public ShowIfAttribute(string condition, bool animate = true) { } }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class EnableIfAttribute : Attribute { public EnableIfAttribute(string condition) { } }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class DisableIfAttribute : Attribute { public DisableIfAttribute(string condition) { } }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class OnValueChangedAttribute : Attribute { public OnValueChangedAttribute(string method, bool includeChildren = false) { } }

    [AttributeUsage(AttributeTargets.All)]
    public class MinMaxSliderAttribute : Attribute { public MinMaxSliderAttribute(float min, float max, bool showFields = false) { } }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class InfoBoxAttribute : Attribute { public InfoBoxAttribute(string message) { } }

    [AttributeUsage(AttributeTargets.All)]
    public class PropertyTooltipAttribute : Attribute { public PropertyTooltipAttribute(string tooltip) { } }

    [AttributeUsage(AttributeTargets.All)]
    public class PropertyOrderAttribute : Attribute { public PropertyOrderAttribute(float order) { } }

    [AttributeUsage(AttributeTargets.All)] public class ShowInInspectorAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.All)] public class ReadOnlyAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.All)] public class DrawWithUnityAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.All)] public class HideReferenceObjectPickerAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.All)] public class DisableInEditorModeAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.All)] public class EnumToggleButtonsAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.All)] public class EnumPagingAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.All)] public class DoNotDrawAsReferenceAttribute : Attribute { }
}

namespace Sirenix.Serialization
{
    [AttributeUsage(AttributeTargets.All)] public class OdinSerializeAttribute : Attribute { }
}
