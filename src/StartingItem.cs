/*
 * Pairs a character item with an include flag, laid out as one inspector row.
 */
using UnityEngine;
using Sirenix.OdinInspector;

[System.Serializable]
public class StartingItem
{
	[HorizontalGroup(LabelWidth = 1, Width = 25)]
	public bool include;
	[HorizontalGroup]
	public CharacterItem item;
}
