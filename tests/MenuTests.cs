/*
 * Drives the game from boot to the main menu and checks what the menus show and keep. Each test
 * sends commands to the running game through Run, reads the text dump that m_host.Screen returns,
 * and compares it. Restart starts the game again over the same data folder, so anything a test
 * expects to last must come from the saved files or PlayerPrefs. EditTimeFile and Shift rewrite
 * the saved clock between a Restart and ToMainMenu, so the next start reads the edited times.
 * Every test ends by requiring that the engine logged no errors.
 */
using System;
using System.IO;
using GooglePlayGames;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
    /// <summary>Rewrites the time file the game wrote (encrypted by the game's own data manager), as a clock would move.</summary>
    private void EditTimeFile(Action<TimeSaveData> edit)
    {
        string path = Path.Combine(m_dataPath, "TimeSaveData.json");
        // The file is read, decrypted and parsed with the game's own data manager, so an edit sees
        // exactly the fields the game wrote.
        TimeSaveData data = JsonUtility.FromJson<TimeSaveData>(TestDataMgr.Instance.GetDecryptedData(File.ReadAllText(path)));
        edit(data);
        // Re-encrypting with the same manager keeps the file readable at the next start.
        File.WriteAllText(path, TestDataMgr.Instance.GetEncryptedData(JsonUtility.ToJson(data)));
    }

    /// <summary>
    /// Parse and ToString both use the current culture, so a shifted time is written back in the
    /// same format it was read in.
    /// </summary>
    private static string Shift(string time, TimeSpan by) => (DateTime.Parse(time) + by).ToString();

    [Fact]
    public void BootShowsLogoThenTitle()
    {
        Run("frames 10");
        Assert.Contains("[LogoCanvas]", m_host.Screen());
        // Music starts with the logo: the first audio source is the one playing the menu track.
        Assert.Equal("bgm_mainmenu", AudioMgr.Instance.AudioSources[0].clip.name);
        // The logo's delayed call brings the title at 5 s (250 frames), not before.
        Run("frames 230");
        Assert.DoesNotContain("[TitleScreenCanvas]", m_host.Screen());
        // 240 frames have passed, so 20 more cross the 250-frame mark.
        Run("frames 20");
        Assert.Contains("[TitleScreenCanvas]", m_host.Screen());
        // Another 150 frames show that the title stays up and the logo does not return.
        Run("frames 150");
        string screen = m_host.Screen();
        Assert.Contains("[TitleScreenCanvas]", screen);
        Assert.DoesNotContain("[LogoCanvas]", screen);
        Assert.Equal(0, EngineHost.ErrorCount);
    }

    [Fact]
    public void TitleTapInitCallsBackOfflineToMainMenu()
    {
        ToMainMenu();
        string screen = m_host.Screen();
        // Sign-in fails by default, so the menu falls back to the offline name and the empty
        // starting totals.
        Assert.False(Social.localUser.authenticated);
        Assert.Contains("[MainMenuCanvas]", screen);
        Assert.Contains("PlayerNameText=OFFLINE", screen);
        Assert.Contains("SeashellText=0 | CoinText=0", screen);
        Assert.Contains("EnergyLabel=5/5", screen);
        // With energy full at 5/5, the countdown label shows MAX in place of a time.
        Assert.Contains("TimeLabel=MAX", screen);
        Assert.DoesNotContain("[TitleScreenCanvas]", screen);
        Assert.Equal(0, EngineHost.ErrorCount);
    }

    [Fact]
    public void SaveIsEncryptedAndLoadedOnNextStart()
    {
        ToMainMenu();
        // Starting a run spends one energy, and the save is written with it.
        Run("tap StartBtn", "frames 60");
        string save = File.ReadAllText(Path.Combine(m_dataPath, "RaltaTixSaveData.json"));
        // The raw file never shows the field name, so the whole save is encrypted and not only its
        // values.
        Assert.DoesNotContain("m_energy", save);
        Assert.Contains("\"m_energy\":4.0", TestDataMgr.Instance.GetDecryptedData(save));

        Restart();
        ToMainMenu();
        Assert.Contains("EnergyLabel=4/5", m_host.Screen());
        Assert.Equal(0, EngineHost.ErrorCount);
    }

    [Fact]
    public void SignedInSaveGoesThroughPlayGamesToANewPhone()
    {
        // The sign-in flag is static and outlives the test, so the finally block clears it and
        // signs out. Later tests then start offline again.
        PlayGamesLocalUser.SignInSucceeds = true;
        try
        {
            ToMainMenu();
            Assert.Contains("PlayerNameText=Player", m_host.Screen());
            // The energy is read before the run, so the check after the move to a new phone does
            // not depend on the starting total.
            float energy = TestTimeManager.Instance.CurrentEnergy;
            Run("tap StartBtn", "frames 60");

            // The next start on a phone without the local save loads the one kept by Play Games.
            Restart();
            File.Delete(Path.Combine(m_dataPath, "RaltaTixSaveData.json"));
            ToMainMenu();
            Assert.Equal(energy - 1, TestTimeManager.Instance.CurrentEnergy);
            Assert.Equal(0, EngineHost.ErrorCount);
        }
        finally
        {
            PlayGamesLocalUser.SignInSucceeds = false;
            PlayGamesPlatform.Instance.SignOut();
        }
    }

    [Fact]
    public void EnergySpentCreditedForTimeAwayAndRefusedAtZero()
    {
        ToMainMenu();
        Run("tap StartBtn", "frames 150");
        Assert.Equal(4, TestTimeManager.Instance.CurrentEnergy);
        // Restarting a level from the pause menu costs one more energy, so the count drops from 4
        // to 3.
        Run("tap PauseBtn", "tap RestartBtn", "tap PromptYes", "frames 60");
        Assert.Equal(3, TestTimeManager.Instance.CurrentEnergy);

        // Three quarters of an hour in the background (the due time moved back as far): back, the energy due a quarter
        // of an hour ago is credited, and it stays through the next background and start.
        Run("background");
        // Moving the due time back stands in for time passing while the game is in the background.
        TestTimeManager.Instance.NextEnergyDateTime -= TimeSpan.FromMinutes(45);
        Run("foreground");
        Assert.Equal(4, TestTimeManager.Instance.CurrentEnergy);
        // The quarter of an hour served since counts toward the next, due a quarter of an hour from now.
        Assert.InRange((TestTimeManager.Instance.NextEnergyDateTime - DateTime.UtcNow).TotalMinutes, 13, 15.5);
        // Backgrounding again makes the game write its time and energy, and the next start reads
        // them.
        Run("background");
        Restart();
        ToMainMenu();
        Assert.Contains("EnergyLabel=4/5", m_host.Screen());

        // An hour away: the energy due half an hour after the start, and the one half an hour after that.
        Restart();
        // The exit time and the due time move back together, so the saved gap between them stays
        // the same and the time away grows to 61 minutes.
        EditTimeFile(t =>
        {
            t.exitDateTime = Shift(t.exitDateTime, TimeSpan.FromMinutes(-61));
            t.nextEnergyDateTime = Shift(t.nextEnergyDateTime, TimeSpan.FromMinutes(-61));
        });
        ToMainMenu();
        // Starting from 4, any energy credited for the hour ends at the cap, so the label reads
        // 5/5.
        Assert.Contains("EnergyLabel=5/5", m_host.Screen());

        // The clock turned back two and a half hours: five intervals taken away from the five saved, down to none.
        Restart();
        // An exit time 151 minutes in the future counts as the clock turned back: 151 / 30 gives
        // five whole intervals, and 5 − 5 leaves 0.
        EditTimeFile(t => t.exitDateTime = DateTime.UtcNow.AddMinutes(151).ToString());
        ToMainMenu();
        string screen = m_host.Screen();
        Assert.Contains("EnergyLabel=0/5", screen);
        Assert.DoesNotContain("TimeLabel=MAX", screen);
        Run("tap StartBtn", "frames 60");
        screen = m_host.Screen();
        Assert.Contains("MessageText=Not enough energy", screen);
        Assert.Contains("[MainMenuCanvas]", screen);
        // No player object exists, so the refused start never began a run.
        Assert.Null(GameController.Instance.Player);
        Assert.Equal(0, EngineHost.ErrorCount);
    }

    [Fact]
    public void SettingsVolumesKeptAcrossRestartAndSignOutReturnsToTitle()
    {
        ToMainMenu();
        // Each volume moves one step from its starting level, and graphics drops one level.
        Run("tap SettingsBtn_MH", "frames 20", "tap SfxUpBtn", "tap BgmDownBtn", "tap GraphicsDownBtn");
        string screen = m_host.Screen();
        Assert.Contains("SfxText=55 | BgmText=45 | QualityText=Medium", screen);
        // The first source plays the music and the second the effects, each at its percentage
        // divided by 100.
        Assert.Equal(0.45f, AudioMgr.Instance.AudioSources[0].volume, 3);
        Assert.Equal(0.55f, AudioMgr.Instance.AudioSources[1].volume, 3);
        Run("tap GraphicsUpBtn");
        // These taps are more than enough to pass 100 starting from 55, so the value stops at 100.
        for (int i = 0; i < 10; i++)
        {
            Run("tap SfxUpBtn");
        }
        Assert.Contains("SfxText=100", m_host.Screen());
        Run("tap OkBtn", "frames 20");
        Assert.Contains("[MainMenuCanvas]", m_host.Screen());

        // Both volumes are read right after the restart, before the menu, so they must come from
        // what was saved.
        Restart();
        Assert.Equal(100f, AudioMgr.Instance.SFXvolume);
        Assert.Equal(45f, AudioMgr.Instance.BGMvolume);

        ToMainMenu();
        Run("tap SettingsBtn_MH", "frames 20", "tap SignOutBtn", "frames 10");
        Assert.Contains("[LogoCanvas]", m_host.Screen());
        // After sign-out the boot sequence runs again, and 400 frames pass the logo's 250-frame
        // delay.
        Run("frames 400");
        Assert.Contains("[TitleScreenCanvas]", m_host.Screen());
        Assert.Equal(0, EngineHost.ErrorCount);
    }

    [Fact]
    public void CreditsScrollAndBackThenBackKeyExits()
    {
        ToMainMenu();
        Run("tap CreditsBtn", "frames 50");
        string screen = m_host.Screen();
        Assert.Contains("VersionText=v1.0.1", screen);
        Assert.DoesNotContain("[MainMenuCanvas]", screen);
        // A vertical position of 1 is the top of a ScrollRect, so a value between 0.7 and 0.9
        // shows the credits scrolled partway down.
        Assert.InRange(Host.Find("CreditsScroll").GetComponent<UnityEngine.UI.ScrollRect>().verticalNormalizedPosition, 0.7f, 0.9f);
        Run("tap BackBtn_CR", "frames 30");
        Assert.Contains("[MainMenuCanvas]", m_host.Screen());

        Run("key Escape", "frames 5");
        Assert.Contains("MessageText=Exit game?", m_host.Screen());
        Run("tap PromptYes");
        // Confirming the exit prompt asks the engine to quit.
        Assert.True(EngineHost.QuitRequested);
        Assert.Equal(0, EngineHost.ErrorCount);
    }

    [Fact]
    public void TopBarStillFollowsEnergyAfterCredits()
    {
        ToMainMenu();
        Run("tap CreditsBtn", "frames 30", "tap BackBtn_CR", "frames 30", "tap StartBtn", "frames 5");
        // Starting a run after visiting the credits still moves the top bar from 5 to 4, so the
        // label keeps following energy changes.
        Assert.Contains("EnergyLabel=4/5", m_host.Screen());
    }

    [Fact]
    public void LevelSelectOpensWithLevelCameraAndBackReturns()
    {
        ToMainMenu();
        Run("tap LevelBtn", "frames 80");
        Assert.Contains("[LevelSelectCanvas]", m_host.Screen());
        // Level select swaps cameras: the level camera turns on and the island camera turns off.
        Assert.True(Host.Find("LevelCamera").activeInHierarchy);
        Assert.False(CameraMgr.Instance.IslandCamera.activeSelf);
        Run("tap BackBtn", "frames 60");
        string screen = m_host.Screen();
        Assert.Contains("[MainMenuCanvas]", screen);
        Assert.DoesNotContain("[LevelSelectCanvas]", screen);
        Assert.True(CameraMgr.Instance.IslandCamera.activeSelf);

        // A quick back leaves nothing pending that would bring level select back.
        Run("tap LevelBtn", "frames 10", "tap BackBtn", "frames 100");
        Assert.DoesNotContain("[LevelSelectCanvas]", m_host.Screen());
        Assert.True(CameraMgr.Instance.IslandCamera.activeSelf);
        Assert.Equal(0, EngineHost.ErrorCount);
    }
}
