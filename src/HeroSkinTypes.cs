//Defines the different hero types, keep in mind When a hero can be skinned it always has the Normal skin (As it appeared on the original version of the Game)

//ATENTION!! If you touch this file to ADD new enums. You should think it twice. SKINS TAKE THIS VALUES AS REFERENCE
public enum HeroSkinTypes {
	/// <summary>
	/// Values are explicit because skins reference them; changing a number reassigns everything
	/// stored under that value.
	/// </summary>
	Normal = 0, //Normal behavior
	Bald = 1,
	Boulder = 2,
	Brother = 3,
	Cousin = 4,
	Dark = 5,
	Devil = 6,
	Hat = 7,
	Minion = 8,
    Naked = 9,
    Old = 10,
    OtherCousin = 11,
    Plumber = 12,
    Queen = 13,
    Ninja = 14,
    Young = 15,
    Boneless = 16,
    Kopu = 17,
    Lapiz = 18,
    Santa = 19,
    Fat = 20,
    Hypoxia = 21,
    Pirate = 22,
    Cook = 23,
    Chicken = 24,
    Nicocore = 25,
    Alien = 26,
    SuperDark = 27,
    Pazos = 28,
    Hobo = 29,
    Zombie = 30,
    Injured = 31,
    Burnt = 32,
    Ash = 33,
    Mafia = 34,
    Impaled = 35,
    Aquaman = 36,
    Spiked = 37,
    Eyeless = 38,
    Kiwi = 39,
    Conjoined = 40,
    Lonkette = 41,
    Anvil = 42,
    Mimic = 43,
    Super = 44,
    Beauty = 45,
    Kitten = 46,
    Growls = 47,
    Soldaire = 48,
    Godlizard = 49,
    MakiseSora = 50,
    Rubiuh = 51,
    /// <summary>
    /// Placeholder holds the top value, 52; a new member needs a fresh number rather than a reused
    /// one.
    /// </summary>
    Placeholder = 52
}
