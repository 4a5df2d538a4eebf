/*
 * A CharacterItem subtype that adds no members of its own.
 */
using UnityEngine;

public class CharacterItem_TetraGem : CharacterItem
{
}
