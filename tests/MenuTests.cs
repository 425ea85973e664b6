/*
 * Tests that drive the menu scene through the MenuController's public button handlers and then
 * check which canvases are active, how the level buttons look, and what the scene wrote to the
 * console. Progress is seeded by editing a copy of the default levels.json, writing it to the save
 * path and only then calling Load, because what a test checks is what the scene reads from that
 * file at load time. The figures the tests check show that highScore is the sum of starsAchieved
 * over all levels, and totalStars is that sum plus StarsBought.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using LitJson;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class MenuTests : SceneTest
{
    [Fact]
    public void StartShowsTheMainMenuAndBuildsTheGrid()
    {
        Load();

        Assert.True(menu.mainMenuCanvas.activeSelf);
        Assert.False(menu.inGameCanvas.activeSelf || menu.levelSelectionCanvas.activeSelf || menu.pauseCanvas.activeSelf || menu.levelCompleteCanvas.activeSelf);
        for (int s = 1; s <= 3; s++)
        {
            // Each stage's grid has one button per prefab under Resources/Level Prefabs/StageN,
            // for stages 1 to 3.
            Assert.Equal(Resources.LoadAll("Level Prefabs/Stage" + s).Length, Grid(s).Count);
        }
    }

    [Fact]
    public void LevelSelectionShowsSavedProgress()
    {
        JsonData progress = DefaultProgress();
        // A record of 83.456 seconds shows as 01.23.45: 1 minute, 23 seconds, and 45 hundredths
        // with the trailing 6 dropped.
        SetLevel(progress, 1, 1, true, 83.456, 2);
        Save(progress);
        Load();

        menu.PlayPressed();
        Assert.True(menu.levelSelectionCanvas.activeSelf);
        Assert.False(menu.mainMenuCanvas.activeSelf);
        Assert.Equal("1", Text(Button(1, 1), "LevelNumber"));
        Assert.Equal("01.23.45", Text(Button(1, 1), "TimeText"));
        Assert.Equal(2, StarsShown(Button(1, 1)));
        // Level 3 is locked because level 2 is not complete, so it shows no number, no time and no
        // stars, and it shows the lock image instead of its own background image.
        Transform locked = Button(1, 3);
        Assert.Equal("", Text(locked, "LevelNumber") + Text(locked, "TimeText"));
        Assert.True(locked.Find("LockImage").gameObject.activeSelf);
        Assert.False(locked.GetComponent<Image>().enabled);
        Assert.Equal(0, StarsShown(locked));

        menu.LevelSelectionBackPressed();
        Assert.True(menu.mainMenuCanvas.activeSelf);
        Assert.False(menu.levelSelectionCanvas.activeSelf);

        // Only the in-memory data changes here and not the file. The grid still holds 3 buttons
        // after the redraw, so ShowLevelSelectionScreen replaces the buttons rather than adding
        // more.
        menu.levelController.levelsJsonData["Stage1"][1]["isComplete"] = true;
        menu.ShowLevelSelectionScreen(true);
        Assert.Equal(3, Grid(1).Count);
        Assert.Equal("3", Text(Button(1, 3), "LevelNumber"));
    }

    [Fact]
    public void OnlyAnOpenLevelStarts()
    {
        Load();
        menu.PlayPressed();

        // In fresh progress level 2 is locked, so pressing it keeps the selection screen and
        // creates no level instance.
        Button(1, 2).GetComponent<LevelButton>().LevelPressed();
        Assert.True(menu.levelSelectionCanvas.activeSelf);
        Assert.False(menu.inGameCanvas.activeSelf);
        Assert.Null(GameObject.Find("Level2(Clone)"));

        // Pressing the open level instantiates its prefab, which Unity names with the "(Clone)"
        // suffix.
        Button(1, 1).GetComponent<LevelButton>().LevelPressed();
        Assert.True(menu.inGameCanvas.activeSelf);
        Assert.False(menu.levelSelectionCanvas.activeSelf);
        Assert.NotNull(GameObject.Find("Level1(Clone)"));
    }

    [Fact]
    public void SettingsPanelAndAudioToggle()
    {
        Load();

        // SettingsPressed shows or hides the panel each time it is called, and AudioToggleChanged
        // mutes the audio whenever the toggle is off.
        menu.SettingsPressed();
        Assert.True(menu.settingsPanel.activeSelf);
        menu.audioToggle.isOn = false;
        menu.AudioToggleChanged();
        Assert.True(menu.audioSource.mute);
        menu.audioToggle.isOn = true;
        menu.AudioToggleChanged();
        Assert.False(menu.audioSource.mute);
        menu.SettingsPressed();
        Assert.False(menu.settingsPanel.activeSelf);
    }

    [Fact]
    public void ResetDeletesSavedProgressOnlyOnOk()
    {
        JsonData progress = DefaultProgress();
        SetLevel(progress, 1, 1, true, 10, 3);
        Save(progress);
        Load();

        // Cancel only hides the dialog and leaves the file alone, while OK deletes levels.json.
        menu.ResetProgressPressed();
        Assert.True(menu.confirmationPanel.activeSelf);
        menu.CancelPressed();
        Assert.False(menu.confirmationPanel.activeSelf);
        Assert.True(File.Exists(SavePath));

        menu.ResetProgressPressed();
        menu.OkPressed();
        Assert.False(menu.confirmationPanel.activeSelf);
        Assert.False(File.Exists(SavePath));
        // With no save file, the reload falls back to defaults: no stars, and only level 1 is
        // open.
        Load();
        Assert.Equal(0, StarsShown(Button(1, 1)));
        Assert.True(Button(1, 2).GetComponent<LevelButton>().isLocked);
    }

    [Fact]
    public void RateShareAndLeaderboard()
    {
        JsonData progress = DefaultProgress();
        SetLevel(progress, 1, 1, true, 10, 3);
        SetLevel(progress, 1, 2, true, 10, 2);
        Save(progress);
        Load();

        menu.RatePressed();
        menu.SharePressed();
        menu.LeaderboardPressed();
        Assert.StartsWith("market://details?id=", AdManager.Instance.RATE_URL_ANDROID);
        Assert.Contains("open url: " + AdManager.Instance.RATE_URL_ANDROID, Lines());
        // The shared score is 5, the 3 + 2 stars that the two levels earned.
        Assert.Contains("My best score is : 5", Lines());
        Assert.Contains("show leaderboard", Lines());
    }

    [Fact]
    public void PurchasesPayOffOnlyWhenTheBuyerPays()
    {
        // A new run of the game has no store controller yet.
        typeof(Purchaser).GetField("m_StoreController", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        Load();
        Purchaser purchaser = Find<Purchaser>("Purchaser");
        try
        {
            // While the buyer does not pay, the purchase fails, so no save file is written and no
            // stars are added.
            purchaser.BuyConsumable();
            Assert.False(File.Exists(SavePath));
            Assert.Equal(0, menu.levelController.totalStars);

            UnityPurchasing.buyerPays = true;
            purchaser.BuyConsumable();
            // A paid consumable adds 10 stars, and these are stored as StarsBought in levels.json
            // as well as in the live total.
            Assert.Equal(10, (int)JsonMapper.ToObject(File.ReadAllText(SavePath))["StarsBought"]);
            Assert.Equal(10, menu.levelController.totalStars);
            // The non-consumable turns ads off in PlayerPrefs, and GameObject.Find no longer finds
            // the banner, so it is inactive or gone.
            purchaser.BuyNonConsumable();
            Assert.Equal(0, PlayerPrefs.GetInt("ShowAds", 1));
            Assert.Null(GameObject.Find("Banner"));

            // After the reload the banner exists but starts inactive, because ShowAds is still 0.
            Load();
            GameObject banner = AdManager.Instance.banner;
            Assert.False(banner.activeSelf);

            banner.SetActive(true);
            PlayerPrefs.SetInt("ShowAds", 1);
            purchaser = Find<Purchaser>("Purchaser");
            // On this platform RestorePurchases leaves the banner and the pref untouched, while on
            // IPhonePlayer it turns ads off again.
            purchaser.RestorePurchases();
            Assert.True(banner.activeSelf);
            Application.platform = RuntimePlatform.IPhonePlayer;
            purchaser.RestorePurchases();
            Assert.False(banner.activeSelf);
            Assert.Equal(0, PlayerPrefs.GetInt("ShowAds", 1));
        }
        finally
        {
            // These are static settings that later tests would see, so they are put back even when
            // an assertion fails.
            UnityPurchasing.buyerPays = false;
            Application.platform = RuntimePlatform.LinuxPlayer;
            PlayerPrefs.SetInt("ShowAds", 1);
        }
    }

    [Fact]
    public void SavedProgressIsReadAndSaveFileWritesIt()
    {
        JsonData progress = DefaultProgress();
        progress["StarsBought"] = 4;
        SetLevel(progress, 2, 1, true, 5, 3);
        Save(progress);
        Load();

        // The high score is 3 from stage 2 level 1, and the total is 4 bought stars plus those 3.
        Assert.Equal(3, menu.levelController.totalStages);
        Assert.Equal(3, menu.levelController.highScore);
        Assert.Equal(7, menu.levelController.totalStars);
        menu.levelController.levelsJsonData["Stage1"][0]["starsAchieved"] = 2;
        // SaveFile writes the edited data back to disk, so after the reload the high score is 3 +
        // 2 = 5 and the total is 4 + 5 = 9.
        menu.levelController.SaveFile();
        Load();
        Assert.Equal(5, menu.levelController.highScore);
        Assert.Equal(9, menu.levelController.totalStars);
    }

    [Fact]
    public void LevelsOpenInOrderAndStagesOpenWithStars()
    {
        Load();
        Assert.False(Button(1, 1).GetComponent<LevelButton>().isLocked);
        Assert.True(Button(1, 2).GetComponent<LevelButton>().isLocked);

        // "True" and true both mark a level complete.
        JsonData progress = DefaultProgress();
        SetLevel(progress, 1, 1, "True", 10, 3);
        SetLevel(progress, 1, 2, true, 10, 2);
        Save(progress);
        Load();
        // With levels 1 and 2 complete, all three stage 1 levels are open.
        Assert.All(Grid(1), button => Assert.False(button.GetComponent<LevelButton>().isLocked));
        Assert.Equal("", UnlockText(1));
        Assert.True(Button(2, 1).GetComponent<LevelButton>().isLocked);
        // Earned stars are 3 + 2 = 5, one short of the 6 that stage 2 needs.
        Assert.Equal("NEED 6 STARS TO UNLOCK STAGE", UnlockText(2));

        // One bought star makes the six that stage 2 needs.
        progress["StarsBought"] = 1;
        Save(progress);
        Load();
        Assert.False(Button(2, 1).GetComponent<LevelButton>().isLocked);
        // Stage 2 level 2 stays locked because stage 2 level 1 is not yet complete.
        Assert.True(Button(2, 2).GetComponent<LevelButton>().isLocked);
        Assert.Equal("", UnlockText(2));
        Assert.True(Button(3, 1).GetComponent<LevelButton>().isLocked);
        Assert.Equal("NEED 12 STARS TO UNLOCK STAGE", UnlockText(3));
    }

    [Fact]
    public void StarsShowAsEarned()
    {
        JsonData progress = DefaultProgress();
        SetLevel(progress, 1, 1, true, 10, 3);
        SetLevel(progress, 1, 2, true, 10, 1);
        Save(progress);
        Load();

        // The stars appear in grid order, and level 3, which was never played, shows none.
        Assert.Equal(new[] { 3, 1, 0 }, Grid(1).Select(StarsShown));
    }
}
