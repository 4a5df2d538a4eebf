/*
 * Builds the ProgressionData summary of one save slot from the save service and returns it through
 * a promise. Get first asks whether the slot is empty and, if it is, resolves with the record
 * still marked empty. Otherwise it nests five loads, each started only after the previous one is
 * done: endings, milestones, save time, hero name and name prefix. It fills and resolves the
 * record in the innermost callback, so the promise resolves only after all five have answered.
 */
using System.Collections.Generic;
using RSG;

/// <summary>
/// Reads the summary of one save slot without switching to it: progress, last save time and the
/// hero's full name with its prefix.
/// </summary>
public class ProgressionDataGenerator
{
    public static readonly ProgressionData EMPTY = new ProgressionData { empty = true };

    private const string HeroPrefixKeysPath = "parameters/lonkrenames/{0}";
    private const string PrefixKeySave = "_prefixKey";

    private readonly ISaveSlotService saveService = Atto.Core.Get<ISaveSlotService>();
    private readonly int slot;
    private readonly int endingsEnabled;

    public ProgressionDataGenerator(int slot, int endingsEnabled)
    {
        this.slot = slot;
        this.endingsEnabled = endingsEnabled;
    }

    public IPromise<ProgressionData> Get()
    {
        var result = new Promise<ProgressionData>();
        var data = new ProgressionData { slot = slot, empty = true };
        // The hero key names two saved entries: the name is stored under the key itself, and its
        // prefix under the key followed by _prefixKey.
        var hero = LocalizationParameterKeys.hero.ToString();

        saveService.IsSlotEmpty(slot).Done(empty =>
        {
            if (empty)
            {
                result.Resolve(data);
                return;
            }

            saveService.Load(slot, ProgressionSaveKeys.UNLOCKED_ENDINGS, new List<EndingTypes>()).Done(endings =>
            saveService.Load(slot, ProgressionSaveKeys.UNLOCKED_MILESTONE, new List<MilestoneTypes>()).Done(milestones =>
            saveService.GetSlotSaveTime(slot).Done(saveTime =>
            saveService.Load(slot, hero, "").Done(name =>
            saveService.Load(slot, hero + PrefixKeySave, "").Done(prefix =>
            {
                data.empty = false;
                data.progressionProportion = ProgressionUtils.GetProgressionProportion(new ProgressionProportionData
                {
                    unlockedEndings = endings.Count,
                    maxEndings = endingsEnabled,
                    gotPrototype = milestones.Contains(MilestoneTypes.GotPrototype),
                    killCats = milestones.Contains(MilestoneTypes.KillAllCats)
                });
                // Example: with endingsEnabled 5, four unlocked endings give false, and five or
                // more give true.
                data.hasAllEndings = endings.Count >= endingsEnabled;
                data.time = saveTime.ToString("g");
                var heroName = new LocalizationParameterData(name, hero, HeroPrefixKeysPath);
                heroName.SetPrefix(prefix);
                data.heroName = heroName.GetFullParameter();
                result.Resolve(data);
            })))));
        });

        return result;
    }
}
