/*
 * Plays levels on the stub scene, with Unity's part done by hand. Each test loads the scene, adds
 * tagged items under Level, and sends the Start, Update, trigger, collision and mouse messages
 * itself. Sounds are checked through the clip names in Lines(), which the stub AudioSource writes.
 * Input is static, so tests that hold the mouse button release it in finally for the tests after
 * them.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests : SceneTest
{
    Transform player;
    LevelDetails levelDetails;
    PlayerMovement playerMovement;

    void LoadLevel()
    {
        Load();
        player = GameObject.Find("Player").transform;
        levelDetails = Find<LevelDetails>("Level");
        playerMovement = Find<PlayerMovement>("Touch");
    }

    // An item of the level, put under the Level root unless a parent is given.
    static GameObject Item(string tag, Vector3 localPosition, GameObject parent = null)
    {
        // The name doubles as the tag. The Collider2D is what Trigger hands to the player, and the
        // SpriteRenderer is what checkpoints and lasers change.
        GameObject item = new GameObject(tag) { tag = tag };
        item.transform.parent = (parent ?? GameObject.Find("Level")).transform;
        item.transform.localPosition = localPosition;
        item.AddComponent<SpriteRenderer>();
        item.AddComponent<Collider2D>();
        return item;
    }

    // Loading a level starts it once its items are in.
    static void StartLevel()
    {
        // Items added after Load missed the scene's Start, so Level gets Start again and
        // LevelDetails records the checkpoint colours now present.
        GameObject.Find("Level").SendMessage("Start");
    }

    static void Frame()
    {
        GameObject.Find("Touch").SendMessage("Update");
        GameObject.Find("Level").SendMessage("Update");
    }

    void Trigger(GameObject item)
    {
        player.gameObject.SendMessage("OnTriggerEnter2D", item.GetComponent<Collider2D>());
    }

    void Collide(GameObject item)
    {
        player.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = item });
    }

    [Fact]
    public void PlayerSpawnsAndBordersSendItBack()
    {
        LoadLevel();
        // The object carries the (Clone) suffix that Object.Instantiate gives.
        Assert.NotNull(player.Find("SpawnParticles(Clone)"));
        Assert.Equal(new Vector3(1, 1, 1), player.localScale);
        Assert.True(player.GetComponent<SpriteRenderer>().enabled);

        GameObject border = Item("LevelBorder", new Vector3(5, 0, 0));
        StartLevel();
        levelDetails.stopTime = false;
        levelDetails.levelTime = 3;
        player.position = new Vector3(2, 2, -1);
        Collide(border);
        // With no checkpoint touched, a border sends the player back to its start at (0, 0, -1)
        // and resets and stops the timer.
        Assert.Equal(new Vector3(0, 0, -1), player.position);
        Assert.Equal(0, levelDetails.levelTime);
        Assert.True(levelDetails.stopTime);
        Assert.Single(player.Cast<Transform>(), child => child.gameObject.name == "SpawnParticles(Clone)");
        Assert.Contains("collisionClip", Lines());

        levelDetails.levelComplete = true;
        player.position = new Vector3(2, 2, -1);
        Collide(border);
        // Once the level is complete, a border hit leaves the player where it is.
        Assert.Equal(new Vector3(2, 2, -1), player.position);

        Trigger(border);
        Assert.NotNull(GameObject.Find("RedWarning(Clone)"));
        player.gameObject.SendMessage("OnTriggerExit2D", border.GetComponent<Collider2D>());
        Assert.Null(GameObject.Find("RedWarning(Clone)"));
    }

    [Fact]
    public void CheckPointsAndLasers()
    {
        LoadLevel();
        GameObject border = Item("LevelBorder", new Vector3(5, 0, 0));
        GameObject checkPoint = Item("CheckPoint", new Vector3(3, 4, 0));
        checkPoint.GetComponent<SpriteRenderer>().color = new Color(0, 0, 1, 1);
        GameObject laserButton = Item("LaserButton", new Vector3(1, 0, 0));
        // The laser is a child of the button, so the button trigger can hide it and
        // ResetLevelItems shows it again.
        SpriteRenderer laser = Item("Laser", new Vector3(0, 1, 0), laserButton).GetComponent<SpriteRenderer>();
        StartLevel();

        Trigger(checkPoint);
        Assert.Equal(new Color(1, 1, 1, 1), checkPoint.GetComponent<SpriteRenderer>().color);
        Trigger(laserButton);
        Assert.False(laser.enabled);
        player.position = new Vector3(1, 1, -1);
        Trigger(laser.gameObject);
        // A hidden laser does not kill: the player stays at (1, 1, -1).
        Assert.Equal(new Vector3(1, 1, -1), player.position);

        // A death respawns at the checkpoint, keeps the timer and puts the items back.
        levelDetails.stopTime = false;
        levelDetails.levelTime = 3;
        Collide(border);
        // The checkpoint at (3, 4, 0) becomes the respawn point, with the player keeping its z of
        // -1.
        Assert.Equal(new Vector3(3, 4, -1), player.position);
        Assert.Equal(3, levelDetails.levelTime);
        Assert.True(laser.enabled);
        // Blue is the colour Start recorded, so ResetLevelItems puts it back over the white that
        // the trigger set.
        Assert.Equal(new Color(0, 0, 1, 1), checkPoint.GetComponent<SpriteRenderer>().color);

        player.position = new Vector3(1, 1, -1);
        Trigger(laser.gameObject);
        Assert.Equal(new Vector3(3, 4, -1), player.position);
        Assert.Contains("laserKillClip", Lines());
    }

    [Fact]
    public void TeleportMovesADraggedPlayerToItsExit()
    {
        LoadLevel();
        GameObject entry = Item("Teleport", new Vector3(2, 0, 0));
        // The exit is a child of the entry, so its world position is (2, 0, 0) + (0, 3, 0) = (2,
        // 3, 0).
        GameObject exit = Item("Teleport", new Vector3(0, 3, 0), entry);

        Trigger(entry);
        Assert.Equal(new Vector3(0, 0, -1), player.position);
        playerMovement.isDragging = true;
        Trigger(entry);
        Assert.Equal(exit.transform.position, player.position);
        Assert.False(playerMovement.isDragging);

        playerMovement.isDragging = true;
        Trigger(exit);
        // Teleports work both ways: the exit sends the player back to the entry at (2, 0, 0).
        Assert.Equal(entry.transform.position, player.position);
    }

    [Fact]
    public void DraggingMovesThePlayerTowardTheTouch()
    {
        LoadLevel();
        try
        {
            // The screen's centre is the camera's, where the player stands.
            Input.mousePosition = new Vector3(Screen.width / 2, Screen.height / 2, 0);
            playerMovement.gameObject.SendMessage("OnMouseDown");
            Assert.False(levelDetails.stopTime);
            Assert.True(playerMovement.isDragging);
            // Pressing shrinks the rings to an x scale of 0.01 or less and starts the timer;
            // releasing sets that scale to 2.
            Assert.True(playerMovement.playerRings.localScale.x <= 0.01f);

            // The right edge is half the view's width away: 5 * 1080 / 1920 world units.
            Input.heldButtons[0] = true;
            Input.mousePosition = new Vector3(Screen.width, Screen.height / 2, 0);
            Frame();
            // One frame from x 0 covers 2.8125 * 0.02 * 15 = 0.84375 units.
            float x = 2.8125f * Time.deltaTime * 15;
            Assert.Equal(x, player.position.x, 0.001f);
            Assert.Equal(0, player.position.y, 0.001f);
            Assert.Equal(-1, player.position.z);
            Assert.Equal(-1.1f, playerMovement.transform.position.z);
            // The timer started on the press and ticked once, so it reads 0.02.
            Assert.Equal(Time.deltaTime, levelDetails.levelTime);

            playerMovement.gameObject.SendMessage("OnMouseUp");
            Assert.False(playerMovement.isDragging);
            Assert.Equal(2, playerMovement.playerRings.localScale.x);
            Frame();
            Assert.Equal(x, player.position.x, 0.001f);
        }
        finally
        {
            Input.heldButtons[0] = false;
        }
    }

    [Fact]
    public void PauseStopsTheDragAndResumeShowsTheGame()
    {
        LoadLevel();
        try
        {
            menu.PlayPressed();
            // LevelPressed returns at once on a locked button, so this needs the first button of
            // stage 1 unlocked after PlayPressed.
            Button(1, 1).GetComponent<LevelButton>().LevelPressed();
            playerMovement.isDragging = true;
            Input.heldButtons[0] = true;
            Input.mousePosition = new Vector3(Screen.width, Screen.height / 2, 0);

            menu.ShowPauseMenu();
            Frame();
            // While paused, a frame leaves the player at its start despite the held button and the
            // touch at the right edge.
            Assert.Equal(new Vector3(0, 0, -1), player.position);

            menu.ResumeLevel();
            Assert.True(menu.inGameCanvas.activeSelf);
            Assert.False(menu.pauseCanvas.activeSelf);
            Frame();
            // After resuming, the same held touch moves the player right again.
            Assert.True(player.position.x > 0);
        }
        finally
        {
            Input.heldButtons[0] = false;
        }
    }

    [Fact]
    public void RedWarningFillsTheCameraView()
    {
        LoadLevel();
        GameObject warning = new GameObject("Warning");
        warning.AddComponent<SpriteRenderer>().sprite = new Sprite { bounds = new Bounds { size = new Vector3(2, 2, 0) } };
        warning.AddComponent<RedWarning>();

        warning.SendMessage("Start");
        // The view is 10 units high (orthographicSize 5) and 10 * 1080 / 1920 wide.
        Assert.Equal(2.8125f, warning.transform.localScale.x, 4);
        Assert.Equal(5, warning.transform.localScale.y, 4);
    }

    [Fact]
    public void SoundManagerOutlivesASceneLoadAndPlaysEachEffect()
    {
        Load();
        SoundManager first = SoundManager.Instance;
        Load();
        // The instance is the same after a second Load, so the first SoundManager's object must
        // outlive LoadScene, which keeps only DontDestroyOnLoad objects.
        Assert.Same(first, SoundManager.Instance);
        Assert.Same(first, Object.FindObjectOfType<SoundManager>());

        first.PlayButtonPressAudio();
        first.PlayStartGameAudio();
        first.PlayCollisionAudio();
        first.PlayLaserKillAudio();
        first.PlayerSpawnAudio();
        first.RedWarningAudio();
        first.ObstacleAudio();
        string[] clips = { "buttonPressClip", "startGameClip", "collisionClip", "laserKillClip", "playerSpawnClip", "redWarningClip", "obstacleClip" };
        // Clip names must appear in call order; lines that do not end in Clip are ignored.
        Assert.Equal(clips, Lines().Where(line => line.EndsWith("Clip")));
    }
}
