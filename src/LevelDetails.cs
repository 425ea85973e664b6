/*
 * Times a level and resets its items after a death. Update adds Time.deltaTime while stopTime is
 * off. Start records each active CheckPoint's colour so that ResetLevelItems can restore it and
 * re-enable the renderer of every LaserButton child.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelDetails : MonoBehaviour
{
    public bool levelComplete;
    //The timer waits for the first touch
    public bool stopTime = true;
    public float levelTime;

    Dictionary<SpriteRenderer, Color> checkPointColors = new Dictionary<SpriteRenderer, Color>();

    void Start()
    {
        // Start is sent again once a level's items are in, so old entries go first and only the
        // checkpoints present then are restored.
        checkPointColors.Clear();
        foreach (GameObject checkPoint in GameObject.FindGameObjectsWithTag("CheckPoint"))
        {
            SpriteRenderer sp = checkPoint.GetComponent<SpriteRenderer>();
            checkPointColors[sp] = sp.color;
        }
    }

    void Update()
    {
        if (!stopTime)
        {
            levelTime += Time.deltaTime;
        }
    }

    public void ResetTimers()
    {
        levelTime = 0;
        stopTime = true;
    }

    public void ResetLevelItems()
    {
        foreach (GameObject laserButton in GameObject.FindGameObjectsWithTag("LaserButton"))
        {
            foreach (Transform child in laserButton.transform)
            {
                child.GetComponent<SpriteRenderer>().enabled = true;
            }
        }
        foreach (KeyValuePair<SpriteRenderer, Color> checkPoint in checkPointColors)
        {
            checkPoint.Key.color = checkPoint.Value;
        }
    }
}
