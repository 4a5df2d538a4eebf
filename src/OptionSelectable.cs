/*
 * Left/right option picker that holds a list of OptionElement choices and shows the current one's
 * text. It steps through them with its arrow buttons or horizontal navigation, wrapping at both
 * ends. Changing the element fires onValueChanged, unless that is suppressed, and then the
 * element's own onOptionSelected. Clicking an arrow deselects the picker, so OnDeselect sets a
 * flag and Update reselects it a frame later. Subclasses fill the list in InitializeOptionList,
 * which Awake calls before applying initialElement. The label follows language changes unless
 * SetValueText has replaced it.
 */
using System.Collections;
using System.Collections.Generic;
using Atto;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Sirenix.OdinInspector;

public class OptionSelectable : Selectable
{
	[Title("Components")]
	[SerializeField]
	Button left;
	[SerializeField]
	Button right;
	[SerializeField]
	TextMeshProUGUI optionSelectedText;
	[SerializeField]
	TextMeshProUGUI optionText;

	[Space]
	[SerializeField]
	int initialElement;
	[SerializeField]
	protected List<OptionElement> elements;

	int currentIndex;
	/// <summary>
	/// Set when a deselect came from clicking one of this picker's arrows; Update consumes it to
	/// reselect the picker.
	/// </summary>
	bool clickedElement;
	/// <summary>
	/// True after SetValueText; it stops language refreshes from replacing the custom text until
	/// the next SetElement.
	/// </summary>
	bool valueTextOverrided;
	EventSystem eventSystem;
	/// <summary>
	/// Shared by every picker and fetched once, by the first Awake.
	/// </summary>
	static ILocalizationService localization;


	public OptionElementUnityEvent onValueChanged;

	public OptionElement CurrentElement
	{
		get
		{
			if (elements == null || elements.Count == 0)
			{
				if (this != null && gameObject != null)
					Debug.Log("Elements not populated " + gameObject.name, gameObject);
				else
					Debug.Log("Gameobject doesn't exist.");
				return null;
			}

			// An index outside a non-empty list, for example after the list shrinks, also yields
			// null.
			if (currentIndex >= 0 && currentIndex < elements.Count)
			{
				return elements[currentIndex];
			}
			return null;
		}
	}

	bool selected;
	public bool Selected
	{
		get { return selected; }
		private set
		{
			// The arrows are toggled only on a real change, but the label colour is reapplied on
			// every set.
			if (value != selected)
			{
				selected = value;
				ActiveButtons(value);
			}
			optionText.color = selected ? Color.yellow : Color.white;
		}
	}

	public int InitialElement
	{
		get { return initialElement; }
		set { initialElement = value; }
	}

	protected override void Awake()
	{
		base.Awake();

		if (localization == null)
		{
			localization = Core.Get<ILocalizationService>();
		}

		if (Application.isPlaying)
		{
			InitializeOptionList(elements);
			// Index 0 is never applied here: currentIndex already starts at 0, but no events fire
			// for it and its text is not written.
			if (initialElement > 0)
				SetElement(initialElement);
			AddListeners();
			// selected already starts false, so this only sets the label colour; the arrows keep
			// their scene state until the first selection change.
			Selected = false;

			localization.onLocalizeEvent += LocalizeCurrentText;
		}
	}

    private void LocalizeCurrentText()
    {
		// Skipped while text from SetValueText is shown.
		if (!valueTextOverrided)
			optionSelectedText.text = CurrentElement.Text;
    }

    protected override void Start()
	{
		base.Start();
		eventSystem = EventSystem.current;
	}


	protected virtual void InitializeOptionList(List<OptionElement> elements){}

	void AddListeners()
	{
		left.onClick.AddListener(() => MoveArrow(true));
		right.onClick.AddListener(() => MoveArrow(false));

	}

	public void Update()
	{
		if (clickedElement)
		{
			StartCoroutine(SelectThis());
			clickedElement = false;
		}
	}

	public override void OnMove(AxisEventData eventData)
	{
		base.OnMove(eventData);
		// Left and right moves submit the matching arrow button, which runs its onClick and steps
		// the option; other directions use only the base navigation.
		switch (eventData.moveDir)
		{
			case MoveDirection.Left:
				{
					ExecuteEvents.Execute(left.gameObject, new BaseEventData(eventSystem), ExecuteEvents.submitHandler);
					break;
				}
			case MoveDirection.Right:
				{
					ExecuteEvents.Execute(right.gameObject, new BaseEventData(eventSystem), ExecuteEvents.submitHandler);
					break;
				}
		}
	}

	public override void OnSelect(BaseEventData eventData)
	{
		base.OnSelect(eventData);
		Selected = true;
	}

	public override void OnDeselect(BaseEventData eventData)
	{
		base.OnDeselect(eventData);
		// A pointer deselect caused by clicking this picker's own arrow keeps Selected true and
		// queues a reselect; any other deselect clears it.
		if (eventData is PointerEventData)
		{
			GameObject clickedObject = ((PointerEventData)eventData).pointerCurrentRaycast.gameObject;
			if (clickedObject != null && IsButtonClicked(clickedObject.GetInstanceID()))
			{
				clickedElement = true;
			}
			else
			{
				Selected = false;
			}
		}
		else
		{
			Selected = false;
		}
	}

	bool IsButtonClicked(int clickedInstanceID)
	{
		return clickedInstanceID == left.gameObject.GetInstanceID()
			|| clickedInstanceID == right.gameObject.GetInstanceID();
	}

	public bool SetElement(int index, bool preventInvoke = false)
	{
		// Wraps the index, so with 3 elements -1 becomes 2 and 3 becomes 0; -1 here means the list
		// is empty.
		currentIndex = GetBoundsIndex(index);

		if (currentIndex != -1)
		{
			if (!preventInvoke)
				onValueChanged.Invoke(CurrentElement);

			if (CurrentElement != null && CurrentElement.onOptionSelected != null)
				CurrentElement.onOptionSelected.Invoke();
			optionSelectedText.text = elements[currentIndex].Text;
			valueTextOverrided = false;
		}
		// True only when the requested index needed no wrapping, so an arrow step past either end
		// still changes the element but returns false.
		return currentIndex == index;
	}

	/// <summary>
	/// Finds the first element whose field of the matching type equals the value; any other type
	/// throws.
	/// </summary>
	public bool SetElement<T>(T element, bool preventInvoke = false)
	{
		System.Type t = typeof(T);
		if (t.Equals(typeof(int)))
		{
			// A FindIndex miss passes -1, which in a non-empty list wraps to the last element and
			// returns false.
			return SetElement(elements.FindIndex((OptionElement elem) => elem.intValue == ((int)(object)element)), preventInvoke);
		}
		else if (t.Equals(typeof(float)))
		{
			return SetElement(elements.FindIndex((OptionElement elem) => elem.floatValue == ((float)(object)element)), preventInvoke);
		}
		else if (t.Equals(typeof(string)))
		{
			return SetElement(elements.FindIndex((OptionElement elem) => elem.stringValue == ((string)(object)element)), preventInvoke);
		}
		else if (t.Equals(typeof(bool)))
		{
			return SetElement(elements.FindIndex((OptionElement elem) => elem.boolValue == ((bool)(object)element)), preventInvoke);
		}
		else
			throw new System.Exception(string.Format("The type {0} is not difined in OptionElement class", t.ToString()));
	}

	/// <summary>
	/// Shows free text in place of the element's label; the next SetElement restores normal labels.
	/// </summary>
	public void SetValueText(string text)
	{
		optionSelectedText.text = text;
		valueTextOverrided = true;
	}

	void MoveArrow(bool toLeft)
	{
		if (toLeft)
			SetElement(currentIndex - 1);
		else
			SetElement(currentIndex + 1);
	}

	void ActiveButtons(bool active = true)
	{
		left.gameObject.SetActive(active);
		right.gameObject.SetActive(active);
	}

	/// <summary>
	/// Clearing the selection, waiting a frame and selecting this object again makes OnSelect run
	/// anew, which sets Selected and keeps the arrows shown.
	/// </summary>
	IEnumerator SelectThis()
	{
		eventSystem.SetSelectedGameObject(null);
		yield return null;
		eventSystem.SetSelectedGameObject(gameObject);
	}

	int GetBoundsIndex(int index)
	{
		if (elements.Count == 0)
			return -1;

		return (int)Mathf.Repeat(index, elements.Count);
	}


	protected override void OnDestroy()
	{
		base.OnDestroy();
		// Unsubscribes from the shared localization service, so it no longer calls this picker
		// after destruction.
		if (localization != null)
			localization.onLocalizeEvent -= LocalizeCurrentText;
	}

}

[System.Serializable]
public class OptionElement
{
	public string text="";
	public I2.Loc.LocalizedString localizedText;
	public string stringValue;
	public bool boolValue;
	public float floatValue;
	public int intValue;
	public UnityEvent onOptionSelected;

	/// <summary>
	/// An empty text falls back to the localized string.
	/// </summary>
	public string Text { get { return text == "" ? localizedText.ToString() : text; } }

	/// <summary>
	/// Equality compares the displayed text, so the result can change with the current language.
	/// </summary>
	public override bool Equals(object obj)
	{
		var element = obj as OptionElement;
		return element != null &&
			   Text == element.Text;
	}

	public override int GetHashCode()
	{
		// Hashes Text, the same value Equals compares, so equal elements hash alike.
		return -764207634 + EqualityComparer<string>.Default.GetHashCode(Text);
	}
}
