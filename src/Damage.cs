/*
 * Plain hit record; WithWeapon is true only for Sword and Shotgun items.
 */
using UnityEngine;

// Damage data qualified with its origin
public class Damage
{

    public int ID;
    public int amount;
    public Vector2 position;
    public ItemTypes item;
    public Transform source;
    public CharacterItem itemObject;

    public bool WithWeapon => item == ItemTypes.Sword || item == ItemTypes.Shotgun;
}
