/*
 * One tab header inside an OptionTabs parent. Selecting or clicking it asks the parent to display
 * its tab, which is numbered by sibling position, and its label is yellow while selected. It hides
 * itself in the scenes listed in disableInScenes, checking on Start and on every scene change, and
 * asks the parent to relink navigation when its visibility flips. If the direct parent has no
 * OptionTabs, initialization destroys this component and throws.
 */
using System.Collections.Generic;
using Atto;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(OptionTabContent))]
public class OptionTabElement : CustomSelectable, IPointerClickHandler
{
	[SerializeField]
	List<string> disableInScenes;
	[SerializeField]
	TextMeshProUGUI text;

	protected OptionTabContent content;
	protected OptionTabs controller;
	bool initialized;

	/// <summary>
	/// Matches the index in OptionTabs' list only while every child of the parent is a tab.
	/// </summary>
	public int TabNumber { get { return transform.GetSiblingIndex(); } }
	public Sprite Sprite { set { image.sprite = value; } }

	protected override void Awake()
	{
		base.Awake();
		// initialized prevents a second setup when DisplayTab has already run InitializeComponent.
		if (Application.isPlaying && !initialized)
		{
			InitializeComponent();
		}
	}

	protected override void Start()
	{
		base.Start();

		if (Application.isPlaying)
		{
			ISceneService sceneSrv = Core.Get<ISceneService>();
			// Applies the current scene right away, then follows every change.
			DisableIfContainsScene(this, sceneSrv.CurrentScene);
			sceneSrv.onSceneChanged += DisableIfContainsScene;
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		// The scene service outlives this tab, so its scene check is removed with it.
		if (Application.isPlaying)
			Core.Get<ISceneService>().onSceneChanged -= DisableIfContainsScene;
	}

    void GetController()
	{
		controller = transform.parent.GetComponent<OptionTabs>();
		if (controller == null)
		{
			// The component is destroyed before the exception is thrown, so no tab remains without
			// a controller.
			Object.Destroy(this);
			throw new System.Exception(gameObject.name + ": OptionTabElement can't be placed unless you put a OptionTabs in parent");
		}
	}

	public override void OnSelect(BaseEventData eventData)
	{
		base.OnSelect(eventData);
		controller.DisplayTab(TabNumber);
		text.color = Color.yellow;
	}

	public override void OnDeselect(BaseEventData eventData)
	{
		base.OnDeselect(eventData);
		text.color = Color.white;
	}

	/// <summary>
	/// Can run before Awake, so initialization happens on demand here.
	/// </summary>
	public virtual void DisplayTab(bool displayed = true)
	{
		if (content == null)
			InitializeComponent();
		content.TabContent.SetActive(displayed);
	}

	protected void InitializeComponent()
	{
		content = GetComponent<OptionTabContent>();
		image = GetComponent<Image>();
		GetController();
		initialized = true;
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		controller.DisplayTab(TabNumber);
	}

	protected virtual void DisableIfContainsScene(object sender, string sceneName)
	{
		bool prevState = gameObject.activeSelf;
		// hidden is true when the current scene hides this tab.
		bool hidden = disableInScenes.Contains(sceneName);
		gameObject.SetActive(!hidden);

		// Navigation is relinked only when visibility actually changed.
		if (!hidden != prevState)
			controller.RefreshNavigation();
	}
}
