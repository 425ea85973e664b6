/*
 * Fills each stage's level-select grid with one button per prefab found under Resources "Level
 * Prefabs/StageN", then styles it from the JSON save data and star total held by levelController.
 * InitLevelsUI asks isPreviousLevelComplete whether each level is unlocked. Unlocked buttons show
 * best time and stars; locked ones show only the lock. DestroyLevelsUI deletes the grid children;
 * calling InitLevelsUI twice without it would add a second set of buttons. Both expect scene
 * objects named StagePanel_1 to StagePanel_N (N = totalStages), each with GridPanel, StageText and
 * UnlockText children.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class LevelSelection : MonoBehaviour
{
    public LevelController levelController;
    /// <summary>
    /// The prefab needs a LevelButton, an Image and children named LevelNumber, LockImage,
    /// TimeText, Star1, Star2 and Star3, which InitLevelsUI looks up by name.
    /// </summary>
    public GameObject levelObjectPrefab;
    public Text unlockText;

    void Start()
    {
    }

    public void DestroyLevelsUI()
    {
        for (int s = 0; s < levelController.totalStages; s++)
        {
            Transform gridPanel = GameObject.Find("StagePanel_" + (s + 1)).transform.Find("GridPanel").transform;

            foreach (Transform child in gridPanel)
            {
                // Unity defers Destroy until the end of the frame, so the children are still there
                // while this loop walks them.
                Destroy(child.gameObject);
            }
        }

    }
    public void InitLevelsUI()
    {
        for (int s = 0; s < levelController.totalStages; s++)
        {
            // Only the number of loaded assets is used: twelve assets in Stage2 gives buttons 1 to
            // 12 in that grid.
            UnityEngine.Object[] levelPicturesArray = Resources.LoadAll("Level Prefabs/Stage" + (s + 1));

            JsonData itemData = levelController.levelsJsonData;

            for (int i = 0; i < levelPicturesArray.Length; i++)
            {
                Transform gridPanel = GameObject.Find("StagePanel_" + (s + 1)).transform.Find("GridPanel").transform;
                GameObject.Find("StagePanel_" + (s + 1)).transform.Find("StageText").GetComponent<Text>().text = "STAGE " + (s + 1);
                GameObject levelObject = Instantiate(levelObjectPrefab) as GameObject;
                levelObject.transform.parent = gridPanel;
                // Assigning the parent keeps world scale, so the local scale is reset to 1 to
                // match the grid.
                levelObject.transform.localScale = new Vector3(1, 1, 1);
                levelObject.transform.GetComponent<LevelButton>().currentStage = s + 1; //The button script will assign the levelnumber accordingly
                levelObject.transform.GetComponent<LevelButton>().currentLevel = i + 1;
                levelObject.transform.Find("LevelNumber").GetComponent<Text>().text = (i + 1).ToString(); //Cause level number starts from 1 

                //This checks if the level is unlocked
                if (isPreviousLevelComplete(s + 1, i, itemData))
                {
                    //Display new best Time only if level achieved is unlocked
                    levelObject.transform.GetComponent<LevelButton>().isLocked = false;
                    // Star objects start visible; the branches below hide the ones not earned.
                    levelObject.transform.Find("LockImage").gameObject.SetActive(false);

                    // Index i is the zero-based level, matching the order of entries in the
                    // stage's JSON array; personalRecord is in seconds.
                    float newBestTimeInSeconds = float.Parse(itemData["Stage" + (s + 1).ToString()][i]["personalRecord"].ToString());
                    int minutes = (int)(newBestTimeInSeconds / 60);
                    int seconds = (int)(newBestTimeInSeconds % 60);
                    // Hundredths of a second: 83.456 s gives minutes 1,
                    // seconds 23, and 8345 % 100 = 45, shown as "01.23.45".
                    int hundredths = ((int)(newBestTimeInSeconds * 100)) % 100;
                    levelObject.transform.Find("TimeText").GetComponent<Text>().text = string.Format("{0:00}.{1:00}.{2:00}", minutes, seconds, hundredths);

                    //Display stars levels
                    int personalBestInStarsAchieved = int.Parse(itemData["Stage" + (s + 1).ToString()][i]["starsAchieved"].ToString());
                    // Three stars, or any value outside 0 to 2, leaves all three stars visible.
                    if (personalBestInStarsAchieved == 2)
                    {
                        levelObject.transform.Find("Star3").gameObject.SetActive(false);
                    }
                    else if (personalBestInStarsAchieved == 1)
                    {
                        levelObject.transform.Find("Star3").gameObject.SetActive(false);
                        levelObject.transform.Find("Star2").gameObject.SetActive(false);
                    }
                    else if (personalBestInStarsAchieved == 0)
                    {
                        levelObject.transform.Find("Star3").gameObject.SetActive(false);
                        levelObject.transform.Find("Star2").gameObject.SetActive(false);
                        levelObject.transform.Find("Star1").gameObject.SetActive(false);
                    }
                }
                else
                {
                    levelObject.transform.Find("LockImage").gameObject.SetActive(true);
                    // Hiding the button image and clearing the number and time leaves only the
                    // lock icon showing.
                    levelObject.GetComponent<Image>().enabled = false;
                    levelObject.transform.Find("Star3").gameObject.SetActive(false);
                    levelObject.transform.Find("Star2").gameObject.SetActive(false);
                    levelObject.transform.Find("Star1").gameObject.SetActive(false);
                    levelObject.transform.Find("TimeText").GetComponent<Text>().text = string.Empty;
                    levelObject.transform.Find("LevelNumber").GetComponent<Text>().text = string.Empty;
                }
            }
        }
    }
    /// <summary>
    /// Stage is 1-based and level is a zero-based index. The method also writes the stage's
    /// UnlockText, so every call for a stage rewrites the same label. Stage 1 unlocks its first
    /// level and then each level whose predecessor has isComplete "true" in any letter case. Other
    /// stages first need totalStars to reach StageNStarsReqd. With a requirement of 20 and 15
    /// stars, every level of that stage stays locked and the label reads "NEED 20 STARS TO UNLOCK
    /// STAGE".
    /// </summary>
    bool isPreviousLevelComplete(int stage, int level, JsonData levelsData)
    {
        //This is for the first stage first button
        if (stage == 1)
        {
            GameObject.Find("StagePanel_" + stage).transform.Find("UnlockText").GetComponent<Text>().text = string.Empty;
        }
        if (stage == 1 && level == 0)
        {
            return true;
        }
        //From stage1 , level2 onwards
        if (stage == 1 && level > 0)
        {
            //Has the level at above index been completed ?
            if (levelsData["Stage" + stage.ToString()][level - 1]["isComplete"].ToString().ToLower() == "true")
            {
                return true;
            }
            return false;
        }
        //Stage2 , Stage3 ->level 1
        //Check the stars requirement for each stage
        if (levelController.totalStars < int.Parse(levelsData["Stage" + stage + "StarsReqd"].ToString()))
        {
            GameObject.Find("StagePanel_" + stage).transform.Find("UnlockText").GetComponent<Text>().text =
                "NEED " + levelsData["Stage" + stage + "StarsReqd"].ToString() + " STARS TO UNLOCK STAGE";
            return false;
        }
        GameObject.Find("StagePanel_" + stage).transform.Find("UnlockText").GetComponent<Text>().text = string.Empty;

        //return true for the level1 of any stage
        if (level == 0)
        {
            // The first level of a later stage depends only on the star total, not on completing
            // the previous stage.
            return true;
        }

        // Past the first level, the same previous-level completion check as stage 1 applies.
        if (levelsData["Stage" + stage.ToString()][level - 1]["isComplete"].ToString().ToLower() == "true")
        {
            return true;
        }

        return false;
    }

}
