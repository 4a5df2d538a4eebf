/*
 * Tab that stays hidden and never shows its content until Unlock(true) is called; once unlocked it
 * behaves like a normal tab.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(OptionTabContent))]
public class UnlockableOptionTabElement : OptionTabElement
{
	bool unlocked;

	protected override void Awake()
	{
		base.Awake();
	}

	public void Unlock(bool value)
    {
		unlocked = value;
    }

	public override void DisplayTab(bool displayed = true)
	{
		base.DisplayTab(unlocked && displayed);
	}

	protected override void DisableIfContainsScene(object sender, string sceneName)
    {
		// A locked tab is hidden in every scene, and no navigation relink follows.
		if (unlocked)
			base.DisableIfContainsScene(sender, sceneName);
		else
			gameObject.SetActive(false);
    }
}
