using Atto;
using UnityEngine;

public static partial class Bootstrap
{
    private const string SaveFileName = "game.sav";

    /// <summary>
    /// The composition root. Registers the services in the order their constructors fetch each
    /// other, then opens the first scene. The save slots, the language and the screamer choice go
    /// to one file in the data folder, through a database that can list and remove a slot's keys,
    /// as deleting a save slot needs.
    /// </summary>
    [RuntimeInitializeOnLoadMethod]
    public static void Start()
    {
        var dataBase = new BinaryFileDatabase(GenerateSavePath(SaveFileName));
        Core.Register<IDataBase>(dataBase);
        var saveSlots = new SaveSlotProvider(dataBase);
        Core.Register<ISaveSlotService>(saveSlots);
        Core.Register<IAchievementService>(SteamManager.Initialized ? new SteamAchievementsProvider() : new DummyAchievementsProvider());
        Core.Register<IProgressionService>(new ProgressionProvider(saveSlots));
        Core.Register<ISessionService>(new SessionProvider());
        Core.Register<ISceneService>(new SceneProvider());
        var localization = new LocalizationI2Provider(dataBase);
        Core.Register<ILocalizationService>(localization);
        Core.Register<ILocalizationParametersService>(new LocalizationParametersProvider(saveSlots, localization));
        var slotOptions = new SlotOptionsProvider(saveSlots);
        Core.Register<ISlotOptionsService>(slotOptions);
        Core.Register<IMainDatabaseOptionsService>(new MainDatabaseOptionsProvider(dataBase));
        Core.Register<IOptionsService>(new OptionsProvider());
        Core.Register<IAnalyticsService>(new UnityAnalyticsService());
        Core.Register<IEventService>(new EventService());
        Core.Register<IEndingService>(new EndingProvider(slotOptions));
        Core.Register<IModService>(SteamManager.Initialized ? new SteamModProvider() : new DummyModProvider());
        Core.Register<IHeroSkinsService>(new HeroSkinsModProvider());
        Core.Register<IResourceService>(new ResourceProvider());
        Core.Register<IStatisticService>(new SimulatedStatisticProvider());
        Core.Register(new GameObject(nameof(TwitchService)).AddComponent<TwitchService>());

        Core.Get<ISceneService>().GoToInitialScreen();
    }
}
