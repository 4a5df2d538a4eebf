/*
 * Boots the game and checks that the database, achievement and mod services are the binary-file
 * and Steam implementations, that 17 endings are enabled, and that the initial screen opens.
 */
using Atto;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests
{
    [Fact]
    public void BootRegistersTheServicesAndOpensTheInitialScreen()
    {
        TestGame.Boot();

        Assert.IsType<BinaryFileDatabase>(Core.Get<IDataBase>());
        Assert.IsType<SteamAchievementsProvider>(Core.Get<IAchievementService>());
        Assert.IsType<SteamModProvider>(Core.Get<IModService>());
        Assert.Equal(17, Core.Get<IProgressionService>().EndingsEnabled);
        Assert.Equal("1.InitialScreen", SceneManager.GetActiveScene().name);
        Assert.Equal("1.InitialScreen", Core.Get<ISceneService>().CurrentScene);
    }
}
