/*
 * Holds the panel that a tab shows or hides; OptionTabElement toggles it in DisplayTab.
 */
using UnityEngine;

public class OptionTabContent : MonoBehaviour
{
	[SerializeField]
	GameObject tabContent;

	public GameObject TabContent
	{
		get { return tabContent; }
	}
}
