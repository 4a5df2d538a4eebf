/*
 * Item identifiers with None as 0; pickables, the resource service and localization all look items
 * up by these values.
 */
using UnityEngine;

public enum ItemTypes
{
    None,
    Sword,
    Boomerang,
    Bomb,
    Shovel,
    Bag,
    Hook,
    PhishingRod,
    Anvil,
    Gem,
    Shield,
    Princess,
    Pizza,
    LavaTrinket,
    Nuke,
    MrHugs,
    DarkStone,
    Strawberry,
    Shotgun,
    Whistle,
    MyPhone,
    Hint,
    Chicken,
    XrayGoogles,
    TetraGem,
    Map,
    Compass,
    SuperSword,
    Prototype
}
