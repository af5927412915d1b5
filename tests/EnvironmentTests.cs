using UnityEngine;
using Xunit;

public class EnvironmentTests
{
    [Fact]
    public void LowFrameRateLowersQualityAndItsEffectsAndTheLevelIsSaved()
    {
        string saveFolder = GameSession.Start();
        GameSession.Play("wait 3");
        Material water = ScriptableObjectsManager.PrefabLibrary.WaterPool1Prefab.GetComponent<MeshRenderer>().sharedMaterial;
        // One upgrade attempt has already failed: lowering the quality does not forget it.
        UserDataManager.UserPreferences.AutosettingsNbChecks = 1;
        try
        {
            // 10 frames a second, under the minimum of 25: a level is lost every 6 s.
            Engine.FrameStep = 0.1f;
            GameSession.Play("wait 7");
            Assert.Equal(4, GameSession.Find<SettingsManager>().CurrentQualityLevel);
            Assert.False(Camera.main.GetComponent<Vignette>().enabled);
            Assert.Equal(1, water.GetInt("_Enabled"));

            GameSession.Play("wait 13");
        }
        finally
        {
            Engine.FrameStep = 1f / 60f;
        }
        Assert.Equal(2, GameSession.Find<SettingsManager>().CurrentQualityLevel);
        Assert.Equal(0, water.GetInt("_Enabled"));
        Assert.False(GameSession.Find<WeatherManager>().SandParticleSystem.gameObject.activeSelf);
        Assert.Equal(1, UserDataManager.UserPreferences.AutosettingsNbChecks);

        GameSession.Start(saveFolder);
        GameSession.Play("wait 3");
        Assert.Equal(2, GameSession.Find<SettingsManager>().CurrentQualityLevel);
        Assert.False(Camera.main.GetComponent<Vignette>().enabled);
    }

    [Fact]
    public void BundleIsLoadedAtStartAndLevelSpritesComeFromItByName()
    {
        GameSession.Start();
        GameSession.Play("wait 3");
        AssetBundle bundle = AssetBundlesManager.Get(ScriptableObjectsManager.Settings.AssetBundleName);
        Assert.Equal("gamebundle.hd", bundle.name);
        // Loaded again under its file name without the variant, it is found under that name.
        AssetBundlesManager.LoadBundle("gamebundle.hd", false);
        Assert.Same(bundle, AssetBundlesManager.Get("gamebundle.hd"));

        // Level 1-1's ladder: its sprite and the part under the water.
        PortalController ladder = GameSession.Find<PortalController>();
        SpriteRenderer[] renderers = ladder.GetComponentsInChildren<SpriteRenderer>();
        Assert.Same(bundle.LoadAsset<Sprite>(ladder.Item.SpriteName), renderers[1].sprite);
        Assert.Same(bundle.LoadAsset<Sprite>(ladder.Item.SpriteName + "_Under"), renderers[2].sprite);
    }

    [Fact]
    public void SandBlowsAtSeaWhileDayTurnsToNight()
    {
        // A player who finished level 1-1 picks chapter III's first level, a sea level.
        GameSession.Start();
        GameSession.Play("wait 6", "RightArrow", "RightArrow", "UpArrow", "UpArrow", "UpArrow", "wait 8",
            "\"Level Select\"", "wait 2", "click NextButton", "click NextButton", "click LevelControlPrefab(Clone)", "wait 4");
        Assert.Equal("III - 1", GameSession.TextOf("LevelNumberText"));
        WeatherManager weather = GameSession.Find<WeatherManager>();
        DayNightEffect dayNight = GameSession.Find<DayNightEffect>();
        float hour = dayNight.CurrentShaderHour;
        // Every roll is sandy: the first comes half a minute in and blows for 5 s.
        weather.SandPercent = 1f;

        GameSession.Play("wait 28");
        Assert.True(weather.SandParticleSystem.emission.enabled);
        Assert.False(weather.WindParticleSystem.emission.enabled);
        GameSession.Play("wait 5");
        Assert.False(weather.SandParticleSystem.emission.enabled);
        Assert.NotEqual(hour, dayNight.CurrentShaderHour);
    }
}
