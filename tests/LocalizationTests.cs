/*
 * Localization tests on a freshly booted game. They cover switching language for ending titles and
 * item names, character names and prefixes kept per save slot, and a text speed that is kept per
 * slot once saved. Each test reads the services through Core.Get and switches slots through
 * ISaveSlotService.
 */
using Atto;
using Xunit;

public class LocalizationTests
{
    [Fact]
    public void TextsFollowTheChosenLanguage()
    {
        TestGame.Boot();
        var localization = Core.Get<ILocalizationService>();
        // A fresh boot has no language selected and serves English texts.
        Assert.False(localization.IsLanguageSelected);
        Assert.Equal("Taking a Break", localization.GetEndingString(EndingTypes.StayAfk).title);
        Assert.Equal("Bomb", localization.GetLocalizedItem(ItemTypes.Bomb));

        localization.CurrentLanguage = "es";
        Assert.Equal("Un descanso", localization.GetEndingString(EndingTypes.StayAfk).title);
        Assert.Equal("Bomba", localization.GetLocalizedItem(ItemTypes.Bomb));
    }

    [Fact]
    public void CharacterNamesAndPrefixesBelongToTheirSlot()
    {
        TestGame.Boot();
        var slots = Core.Get<ISaveSlotService>();
        var names = Core.Get<ILocalizationParametersService>();
        // The hero's name and prefix are set in slot 1 and combine into "Ana the Lazy".
        slots.CurrentSlot = 1;
        Assert.Equal("Hero", names[LocalizationParameterKeys.hero]);
        names.SetParameterByString(LocalizationParameterKeys.hero, "Ana");
        names.SetPrefixKey(LocalizationParameterKeys.hero, "lazy");
        Assert.Equal("Ana the Lazy", names[LocalizationParameterKeys.hero]);

        // Slot 2 still shows the default name, and going back to slot 1 restores both name and
        // prefix.
        slots.CurrentSlot = 2;
        Assert.Equal("Hero", names[LocalizationParameterKeys.hero]);
        slots.CurrentSlot = 1;
        Assert.Equal("Ana the Lazy", names[LocalizationParameterKeys.hero]);
        Core.Get<ILocalizationService>().CurrentLanguage = "es";
        // One engine step lets the language change reach the parameter service, after which the
        // prefix is translated.
        UnityEngine.Engine.Step();
        Assert.Equal("Ana el Perezoso", names[LocalizationParameterKeys.hero]);
    }

    [Fact]
    public void TextSpeedIsKeptPerSlotOnceSaved()
    {
        TestGame.Boot();
        var slots = Core.Get<ISaveSlotService>();
        var options = Core.Get<ISlotOptionsService>();
        slots.CurrentSlot = 1;
        options.SetTextSpeedScale(2f);
        // Save stores the 2× speed for slot 1. Slot 2 still reads the default 1×, and slot 1 reads
        // 2× again.
        options.Save();

        slots.CurrentSlot = 2;
        Assert.Equal(1f, options.TextSpeedScale);
        slots.CurrentSlot = 1;
        Assert.Equal(2f, options.TextSpeedScale);
    }
}
