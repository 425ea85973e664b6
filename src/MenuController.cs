/*
 * Switches the game between its main menu, level-selection, in-game, pause and level-complete
 * canvases by turning one set on and the rest off, and handles the menu buttons. Start leaves only
 * the main menu visible, but first shows level selection briefly so its level entries can be
 * rebuilt. PlayerMovement reads IsCanvasActive each frame to decide whether play is halted.
 * Resetting progress goes through a confirmation panel, and only its OK button deletes the saved
 * levels file.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using LitJson;

public class MenuController : MonoBehaviour
{
    public GameObject mainMenuCanvas, inGameCanvas, levelCompleteCanvas, levelSelectionCanvas, pauseCanvas;

    public LevelController levelController;

    public GameObject settingsPanel, confirmationPanel;

    public Toggle audioToggle;
    public AudioSource audioSource;

    void Start()
    {
        inGameCanvas.SetActive(false);
        mainMenuCanvas.SetActive(true);
        levelCompleteCanvas.SetActive(false);
        levelSelectionCanvas.SetActive(false);
        pauseCanvas.SetActive(false);

        // The level-selection canvas is active only around the rebuild and is switched off again
        // right after, so the main menu is the one visible canvas when Start ends.
        levelSelectionCanvas.SetActive(true);
        levelSelectionCanvas.GetComponent<LevelSelection>().DestroyLevelsUI();
        levelSelectionCanvas.GetComponent<LevelSelection>().InitLevelsUI();
        levelSelectionCanvas.SetActive(false);
    }

    public void PlayPressed()
    {
        ShowLevelSelectionScreen();
    }

    public void LeaderboardPressed()
    {
        Social.ShowLeaderboardUI();
    }

    public void SharePressed()
    {
        // The caption uses the level controller's high score as it is at the moment of pressing.
        transform.GetComponent<IndigoBunting.SocialSharing.SocialSharing>().ShareScreenshot("My best score is : " + levelController.highScore);
    }

    public void SetGameUI()
    {
        mainMenuCanvas.SetActive(false);
        levelSelectionCanvas.SetActive(false);
        inGameCanvas.SetActive(true);
        levelCompleteCanvas.SetActive(false);
        pauseCanvas.SetActive(false);
    }

    /// <summary>
    /// updateUI defaults to false, so the Play button reuses the entries built in Start; pass true
    /// to destroy and rebuild them when level data has changed.
    /// </summary>
    public void ShowLevelSelectionScreen(bool updateUI = false)
    {
        pauseCanvas.SetActive(false);
        mainMenuCanvas.SetActive(false);
        inGameCanvas.SetActive(false);
        levelCompleteCanvas.SetActive(false);
        levelSelectionCanvas.SetActive(true);
        if (updateUI)
        {
            levelSelectionCanvas.GetComponent<LevelSelection>().DestroyLevelsUI();
            levelSelectionCanvas.GetComponent<LevelSelection>().InitLevelsUI();
        }
    }

    /// <summary>
    /// Only the in-game and pause canvases are swapped; the others keep their state, so this
    /// assumes the game screen is the one showing.
    /// </summary>
    public void ShowPauseMenu()
    {
        inGameCanvas.SetActive(false);
        pauseCanvas.SetActive(true);
    }

    public void ResumeLevel()
    {
        inGameCanvas.SetActive(true);
        pauseCanvas.SetActive(false);
    }

    public void LevelSelectionBackPressed()
    {
        levelSelectionCanvas.SetActive(false);
        mainMenuCanvas.SetActive(true);
    }

    /// <summary>
    /// Each press flips the settings panel between shown and hidden.
    /// </summary>
    public void SettingsPressed()
    {
        print("Settings pressed");
        if (settingsPanel.activeSelf)
        {
            settingsPanel.SetActive(false);
        }
        else
        {
            settingsPanel.SetActive(true);
        }
    }

    public void RatePressed()
    {
        Application.OpenURL(AdManager.Instance.RATE_URL_ANDROID);
    }

    public void ResetProgressPressed()
    {
        confirmationPanel.SetActive(true);
    }

    /// <summary>
    /// If levels.json exists in the persistent data folder it is deleted; with no file nothing is
    /// removed, and the panel closes either way. The level data already loaded in memory is not
    /// touched here.
    /// </summary>
    public void OkPressed()
    {
        String path = Application.persistentDataPath + Path.DirectorySeparatorChar + "levels.json";
        if (File.Exists(path))
        {
            File.Delete(path);
        }
        confirmationPanel.SetActive(false);
    }

    public void CancelPressed()
    {
        confirmationPanel.SetActive(false);
    }

    /// <summary>
    /// The audio source is muted whenever the toggle is off, so the toggle reads as "sound on".
    /// </summary>
    public void AudioToggleChanged()
    {
        if (audioToggle.isOn)
        {
            audioSource.mute = false;
        }
        else
        {
            audioSource.mute = true;
        }
    }

    /// <summary>
    /// True while the pause or level-complete canvas is shown; PlayerMovement skips its whole
    /// Update while this holds.
    /// </summary>
    public bool IsCanvasActive()
    {
        return pauseCanvas.activeSelf || levelCompleteCanvas.activeSelf;
    }
}
