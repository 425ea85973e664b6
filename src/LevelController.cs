/*
 * Holds level progress as JSON and totals its stars. Awake reads the saved levels.json, else the
 * bundled levels resource, then counts the keys that start with Stage and hold arrays. It then
 * sums the stars. SaveFile writes the whole JSON back to the path Awake reads first.
 */
using System;
using System.IO;
using UnityEngine;
using LitJson;

public class LevelController : MonoBehaviour
{
    public int totalStages;
    public int totalStars;
    public int highScore;

    public JsonData levelsJsonData;

    void Awake()
    {
        //Saved progress comes first, else the default progress shipped in Resources
        String path = Application.persistentDataPath + Path.DirectorySeparatorChar + "levels.json";
        if (File.Exists(path))
        {
            levelsJsonData = JsonMapper.ToObject(File.ReadAllText(path));
        }
        else
        {
            levelsJsonData = JsonMapper.ToObject(((TextAsset)Resources.Load("levels")).text);
        }

        totalStages = 0;
        foreach (string key in levelsJsonData.Keys)
        {
            if (key.StartsWith("Stage") && levelsJsonData[key].IsArray)
            {
                totalStages++;
            }
        }
        CalculateHighScore();
    }

    public void SaveFile()
    {
        String path = Application.persistentDataPath + Path.DirectorySeparatorChar + "levels.json";
        File.WriteAllText(path, levelsJsonData.ToJson());
    }

    public void CalculateHighScore()
    {
        highScore = 0;
        // Stages are looked up as Stage1 to StageN, so the N counted keys must be numbered from 1
        // without gaps.
        for (int s = 0; s < totalStages; s++)
        {
            JsonData stage = levelsJsonData["Stage" + (s + 1)];
            for (int i = 0; i < stage.Count; i++)
            {
                highScore += int.Parse(stage[i]["starsAchieved"].ToString());
            }
        }
        //Bought stars count towards unlocking stages
        totalStars = highScore + int.Parse(levelsJsonData["StarsBought"].ToString());
    }
}
