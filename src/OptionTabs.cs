/*
 * Parent controller for a row of tab headers. Awake collects each child's OptionTabElement, and
 * DisplayTab shows one tab's content with the active sprite and hides the rest. Visible tabs are
 * linked left and right in a wrap-around chain that skips hidden ones. Selecting the container
 * itself passes focus to the current tab a frame later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class OptionTabs : Selectable
{
	[SerializeField]
	int firstSelected;
	[SerializeField]
	Sprite tabActiveSprite;
	[SerializeField]
	Sprite tabInactiveSprite;

	/// <summary>
	/// One entry per child in sibling order; a child without an OptionTabElement gives a null
	/// entry.
	/// </summary>
	readonly List<OptionTabElement> tabs = new List<OptionTabElement>();

	public int CurrentSeletedTab { get; private set; }

	protected override void Awake()
	{
		if (Application.isPlaying)
		{
			GetTabs();
		}
	}

    public void RefreshNavigation()
	{
		// Only visible tabs are relinked; hidden ones keep their old links.
		for (int i = 0; i < tabs.Count; i++)
		{
			OptionTabElement tab = tabs[i];
			if (tab.gameObject.activeSelf)
			{
				tab.leftSelectable = GetSelectable(i, (int x) => x - 1);
				tab.rightSelectable = GetSelectable(i, (int x) => x + 1);
			}
		}
	}

	/// <summary>
	/// Steps from index, wrapping, until it finds a visible tab or returns to index itself. For
	/// example, with 4 tabs and tab 0 hidden, going left from 1 skips 0 and lands on 3.
	/// </summary>
	OptionTabElement GetSelectable(int index, System.Func<int,int> operation)
	{
		int newSelectable = index;
		OptionTabElement element;
		do
		{
			newSelectable = GetRepeatedIndex(operation(newSelectable));
			element = tabs[newSelectable];
		}
		while (!element.gameObject.activeSelf && newSelectable != index);
		return element;
	}

    protected override void Start()
	{
		base.Start();
		RefreshNavigation();
		DisplayTab(firstSelected);
	}

	void GetTabs()
	{
		OptionTabElement tab;
		foreach (Transform child in transform)
		{
			tab = child.GetComponent<OptionTabElement>();
			tabs.Add(tab);
		}
	}

	#region OnSelected
	public override void OnSelect(BaseEventData eventData)
	{
		base.OnSelect(eventData);
		StartCoroutine(SelectCurrentTab());
	}

	IEnumerator SelectCurrentTab()
	{
		// Moves selection to the current tab one frame later, outside this OnSelect call.
		yield return null;
		EventSystem.current.SetSelectedGameObject(tabs[CurrentSeletedTab].gameObject);
	}
	#endregion


	public void DisplayTab(int tab)
	{
		// Wraps, so -1 with 4 tabs shows tab 3.
		tab = GetRepeatedIndex(tab);
		foreach (var t in tabs)
		{
			SetTabActive(t, tab == t.TabNumber);
		}

		CurrentSeletedTab = tab;
	}

	public void SelectTab(int tab)
	{
		// Selecting the tab runs its OnSelect, which calls back into DisplayTab.
		tabs[GetRepeatedIndex(tab)].Select();
	}

	void SetTabActive(OptionTabElement t, bool active)
	{
		t.DisplayTab(active);
		t.Sprite = active ? tabActiveSprite : tabInactiveSprite;
	}

	int GetRepeatedIndex(int tab)
	{
		return (int)Mathf.Repeat(tab, tabs.Count);
	}
}
