using System;
using UnityEngine.Events;

/// <summary>
/// Raised by an OptionSelectable with the element it moved to.
/// </summary>
[Serializable]
public class OptionElementUnityEvent : UnityEvent<OptionElement> { }
