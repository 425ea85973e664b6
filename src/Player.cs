/*
 * Controls the player piece's spawn and what happens when it touches objects in the level. Start
 * hides the sprite, plays spawn particles, grows the piece from zero scale, shows the sprite after
 * 0.4 s and records the spawn point. Hitting a solid level border or an enabled laser sends the
 * piece back to startingPos through ResetPlayer, which also restarts the particles and resets the
 * level items. Crossing a checkpoint moves startingPos there. Teleports move the piece only while
 * PlayerMovement reports a drag. A red warning overlay is shown while the piece overlaps a border
 * trigger.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class Player : MonoBehaviour
{
    Transform playerRings;
    TrailRenderer trailRenderer;
    float rotationsPerMinute = -10f;
    float moveSpeed = 15f;
    bool checkOnce = true;

    GameObject redWarning;
    bool blinkState;

    Vector3 mousePosition;

    [HideInInspector]
    public Vector3 startingPos;

    bool hasCrossedCheckPoint;

    MenuController menuController;

    void Start()
    {
        GetComponent<SpriteRenderer>().enabled = false;

        menuController = GameObject.Find("MenuController").GetComponent<MenuController>();

        // Parented at local zero so it plays on the player; ActivateParticles later finds this
        // child by the name "SpawnParticles(Clone)", so the prefab name must stay as it is.
        GameObject spawnParticles = (GameObject)Instantiate(Resources.Load("Other Prefabs/SpawnParticles"));
        spawnParticles.transform.parent = transform;
        spawnParticles.transform.localPosition = Vector3.zero;

        // Created without a parent and hidden; OnTriggerEnter2D shows it on a LevelBorder trigger,
        // and any trigger exit hides it again.
        redWarning = (GameObject)Instantiate(Resources.Load("Other Prefabs/RedWarning"));
        redWarning.SetActive(false);

        trailRenderer = GetComponent<TrailRenderer>();
        trailRenderer.sortingOrder = 4;

        // Scale starts at zero so ScaleUpPlayer can grow the piece in from nothing.
        transform.localScale = Vector3.zero;
        StartCoroutine(ScaleUpPlayer());

        //For scaling down the moving rings
        playerRings = transform.Find("PlayerRings");

        StartCoroutine(EnableAfterSec(0.4f));

        // Recorded in world space; checkpoints later overwrite it with their local position and a
        // z of -1.
        startingPos = transform.position;
    }

    //To coordinate Particles and character
    IEnumerator EnableAfterSec(float val)
    {
        yield return new WaitForSeconds(val);
        transform.GetComponent<SpriteRenderer>().enabled = true;
    }

    /// <summary>
    /// Adds 0.2 to x and y once per frame, so about five frames take 0 to 1. Float sums can land
    /// just under or over 1, so the scale is snapped to exactly 1 at the end, which also sets z
    /// from 0 to 1.
    /// </summary>
    IEnumerator ScaleUpPlayer()
    {
        while (transform.localScale.x < 1)
        {
            yield return new WaitForEndOfFrame();
            Vector3 tmp = transform.localScale;
            tmp.x += 0.2f;
            tmp.y += 0.2f;
            transform.localScale = tmp;
        }
        transform.localScale = new Vector3(1, 1, 1);
    }

    /*************************
     *       COLLISIONS      * 
     **************************/

    //Collision with Outer walls
    void OnCollisionEnter2D(Collision2D other)
    {
        if (other.gameObject.tag == "LevelBorder")
        {
            LevelDetails levelDetails = FindObjectOfType<LevelDetails>();
            // Once the level is complete, touching the border does nothing.
            if(levelDetails.levelComplete)
            {
                return;
            }
            SoundManager.Instance.PlayCollisionAudio();
            ResetPlayer();
        }
    }

    public void ResetPlayer()
    {
        //Reset time values
        if (!hasCrossedCheckPoint)
        {
            // Timers reset only before any checkpoint is crossed. Once OnTriggerEnter2D sets
            // hasCrossedCheckPoint it stays set for this Player, so later respawns keep the
            // running time.
            FindObjectOfType<LevelDetails>().ResetTimers();
        }

        //Reset player movement as well to prevent bounces
        FindObjectOfType<PlayerMovement>().isDragging = false;

        // The trail is cleared after the jump so no line is drawn from the place of death to the
        // respawn point.
        transform.position = startingPos;
        trailRenderer.Clear();
        // Rings go back to 2, the full size ScaleUpRings ends at, because the drag has been
        // stopped.
        playerRings.localScale = new Vector3(2, 2, 2);

        StartCoroutine(ActivateParticles());

        //Reset all touched checkpoints, buttons etc to orignal state
        ResetLevelItems();
    }

    public IEnumerator ActivateParticles()
    {
        // Expects a child with this name, which Start and every earlier call create. Waiting one
        // frame after the destroy lets the old effect go before a fresh copy replays at the
        // player's centre.
        Destroy(transform.Find("SpawnParticles(Clone)").gameObject);
        yield return new WaitForEndOfFrame();

        GameObject go = (GameObject)Instantiate(Resources.Load("Other Prefabs/SpawnParticles"));
        go.transform.parent = transform;
        go.transform.localPosition = Vector3.zero;

        SoundManager.Instance.PlayerSpawnAudio();

    }

    private void ResetLevelItems()
    {
        FindObjectOfType<LevelDetails>().ResetLevelItems();
    }

    //Collision with other Transparent ones
    private void OnTriggerEnter2D(Collider2D other)
    {
        // Read once before the tag checks; the teleport branch uses this value even after it
        // clears the live flag.
        bool isUserDragging = FindObjectOfType<PlayerMovement>().isDragging;

        if (other.gameObject.tag == "LevelBorder")
        {
            redWarning.SetActive(true);
            SoundManager.Instance.RedWarningAudio();
        }
        else if (other.gameObject.tag == "CheckPoint")
        {
            //This is the checkpoint last crossed
            startingPos = other.gameObject.transform.localPosition;
            // z is forced to -1, the depth PlayerMovement keeps the player at.
            startingPos = new Vector3(startingPos.x, startingPos.y, -1);

            // The checkpoint is tinted opaque white to mark it as crossed.
            other.gameObject.transform.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
            hasCrossedCheckPoint = true;
            SoundManager.Instance.ObstacleAudio();
        }
        else if (other.gameObject.tag == "LaserButton")
        {
            SoundManager.Instance.ObstacleAudio();
            // Hides every child sprite of the button. A Laser only kills while its own sprite is
            // enabled, as checked below.
            foreach (Transform child in other.gameObject.transform)
            {
                SpriteRenderer sp = child.GetComponent<SpriteRenderer>();
                sp.enabled = false;
            }
        }

        else if (other.gameObject.tag == "Laser")
        {
            if (other.gameObject.GetComponent<SpriteRenderer>().enabled)
            {
                SoundManager.Instance.PlayLaserKillAudio();
                ResetPlayer();
            }
        }
        else if (other.gameObject.tag == "Teleport")
        {
            SoundManager.Instance.ObstacleAudio();
            //This helps to determine the teleport initialisation only once
            if (!other.gameObject.transform.parent.gameObject.name.StartsWith("Teleport") && isUserDragging)
            {
                FindObjectOfType<PlayerMovement>().isDragging = false;
                transform.position = other.transform.GetChild(0).position;
                trailRenderer.Clear();
            }
            else if(isUserDragging)
            {
                FindObjectOfType<PlayerMovement>().isDragging = false;
                transform.position = other.transform.parent.position;
                trailRenderer.Clear();
            }

            StartCoroutine(ActivateParticles());
        }

        //Least priority
        checkOnce = false;
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        // Leaving any trigger hides the warning, whatever tag that trigger has.
        redWarning.SetActive(false);
        checkOnce = true;
    }
}
