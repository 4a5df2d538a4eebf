/// <summary>
/// NPC identifiers beginning with Undefined, followed in this file by SceneNames, the string names
/// of the scenes, each prefixed with its order number.
/// </summary>
public enum NPCTypes
{
    Undefined,
    King,
    Elder,
    Shopkeeper,
    Guard,
    Dragon,
    DarkLord,
    Princess,
    Chicken,

    Rock,
    BridgeMinion,
    Minion,

    Javi,
    Alberto,
    Miguel,
    Parejo,
    Juan,

    Cat,

    Mimic,

    JanitorMinion,

    Fairy
}

public static class SceneNames
{
    /// <summary>
    /// The prefixes run from 1 to 8 in the order the constants are declared.
    /// </summary>
    public const string INITIAL_SCREEN = "1.InitialScreen";
    public const string TITLE = "2.Title";
    public const string GALLERY = "3.Gallery";
    public const string LOADING_GAMEPLAY = "4.Loading";
    public const string GAMEPLAY = "5.Gameplay";
    public const string ENDINGS = "6.Ending";
    public const string WHISTLE_OF_TIME = "7.WhistleOfTime";
    public const string PROTOTYPE = "8.Prototype";
}
