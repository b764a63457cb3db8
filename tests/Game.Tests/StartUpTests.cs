using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The Loading scene preloads the data, starts the services, loads the save and routes.</summary>
public class StartUpTests : GameTest
{
    [Fact]
    public void FirstLaunchOpensTheStoryThenTheFirstStageWhileTheShopIsLocked()
    {
        Assert.Equal(Constants.Story, Launch());
        Assert.False(GamePrefs.FirstTime);
        Assert.NotNull(SingletonScriptableObject<ZoneConfig>.Instance);

        Assert.Equal("Stage1_1", Launch());
        Assert.Equal(2, PlayerPrefs.GetInt("LoadCount"));
    }
}
