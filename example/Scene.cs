/*
 * Only objects built through Make are listed in made, so only they get the Awake and Start passes.
 * The level button prefab is built with plain constructors and gets neither. Inspector fields are
 * set by hand as each object is made. No message is sent until everything is built, so every Awake
 * already sees its references.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

// Does Unity's part in loading the game's scene: a fresh scene, the objects that the scripts look
// up with their inspector fields wired, then Awake sent to every object made, then Start.
public static class Scene
{
    static List<GameObject> made;

    /// <summary>
    /// The GameObject constructor already adds the object to the scene. This also records it for
    /// the message passes and hangs it under parent when one is given.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            go.transform.parent = parent.transform;
        }
        made.Add(go);
        return go;
    }

    public static void Load()
    {
        // Everything not kept by DontDestroyOnLoad is cleared first, so a second Load starts over.
        // Kept objects stay but are not in the new made list, so they get no second Awake or
        // Start.
        SceneManager.LoadScene("Main");
        made = new List<GameObject>();

        GameObject menuObject = Make("MenuController");
        MenuController menu = menuObject.AddComponent<MenuController>();
        menuObject.AddComponent<IndigoBunting.SocialSharing.SocialSharing>();
        menu.mainMenuCanvas = Make("MainMenuCanvas", menuObject);
        menu.inGameCanvas = Make("InGameCanvas", menuObject);
        menu.levelCompleteCanvas = Make("LevelCompleteCanvas", menuObject);
        menu.pauseCanvas = Make("PauseCanvas", menuObject);
        menu.levelSelectionCanvas = Make("LevelSelectionCanvas", menuObject);
        LevelSelection levelSelection = menu.levelSelectionCanvas.AddComponent<LevelSelection>();
        // Three stage panels are made here whatever totalStages the JSON gives. Each holds the
        // GridPanel and the two texts that Program looks up by name.
        for (int s = 1; s <= 3; s++)
        {
            GameObject stagePanel = Make("StagePanel_" + s, menu.levelSelectionCanvas);
            Make("GridPanel", stagePanel);
            Make("StageText", stagePanel).AddComponent<Text>();
            Make("UnlockText", stagePanel).AddComponent<Text>();
        }
        menu.settingsPanel = Make("SettingsPanel", menu.mainMenuCanvas);
        menu.settingsPanel.SetActive(false);
        menu.confirmationPanel = Make("ConfirmationPanel", menu.mainMenuCanvas);
        menu.confirmationPanel.SetActive(false);
        menu.audioToggle = Make("AudioToggle", menu.settingsPanel).AddComponent<Toggle>();
        menu.audioToggle.isOn = true;

        // The level button prefab, kept out of the scene as a prefab asset is.
        GameObject levelButton = new GameObject("LevelButton");
        levelButton.AddComponent<LevelButton>();
        levelButton.AddComponent<Image>();
        foreach (string child in new[] { "LevelNumber", "TimeText", "LockImage", "Star1", "Star2", "Star3" })
        {
            new GameObject(child).transform.parent = levelButton.transform;
        }
        levelButton.transform.Find("LevelNumber").gameObject.AddComponent<Text>();
        levelButton.transform.Find("TimeText").gameObject.AddComponent<Text>();
        // Destroy takes the prefab and its children out of the scene but leaves them on its
        // transform. Instantiate can still clone the whole tree, while GameObject.Find never finds
        // the original.
        Object.Destroy(levelButton);
        levelSelection.levelObjectPrefab = levelButton;

        LevelController levelController = Make("LevelController").AddComponent<LevelController>();
        menu.levelController = levelController;
        levelSelection.levelController = levelController;

        GameObject soundObject = Make("SoundManager");
        SoundManager soundManager = soundObject.AddComponent<SoundManager>();
        soundManager.audioSource = soundObject.AddComponent<AudioSource>();
        menu.audioSource = soundManager.audioSource;
        // For example, a public field collisionClip gets a clip named collisionClip, which is the
        // line the tests look for when that sound plays.
        foreach (FieldInfo clip in typeof(SoundManager).GetFields())
        {
            if (clip.FieldType == typeof(AudioClip))
            {
                clip.SetValue(soundManager, new AudioClip { name = clip.Name });
            }
        }

        GameObject adObject = Make("AdManager");
        adObject.AddComponent<AdManager>().banner = Make("Banner", adObject);
        Make("Purchaser").AddComponent<Purchaser>().levelController = levelController;

        // At z -10, with orthographicSize 5 and a 1080 by 1920 screen, the view spans x from
        // -2.8125 to 2.8125 and y from -5 to 5.
        Make("Main Camera").AddComponent<Camera>().transform.position = new Vector3(0, 0, -10);
        GameObject level = Make("Level");
        level.AddComponent<LevelDetails>();
        GameObject player = Make("Player", level);
        player.transform.localPosition = new Vector3(0, 0, -1);
        player.AddComponent<SpriteRenderer>();
        player.AddComponent<TrailRenderer>();
        player.AddComponent<Player>();
        PlayerMovement playerMovement = Make("Touch", level).AddComponent<PlayerMovement>();
        playerMovement.player = player.transform;
        playerMovement.playerRings = Make("PlayerRings", player).transform;

        // Every Awake finishes before the first Start, in creation order, so a Start may use what
        // any Awake set. Objects without a MonoBehaviour are passed over.
        foreach (GameObject go in made)
        {
            go.SendMessage("Awake");
        }
        foreach (GameObject go in made)
        {
            go.SendMessage("Start");
        }
    }
}
