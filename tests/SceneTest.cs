/*
 * Helper base for the scene tests. It points the save location at a new temporary directory,
 * redirects console output into a buffer, and removes both again in Dispose. The helpers find UI
 * by object names under the level selection canvas and read menu, so Load must run before any of
 * them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

// Each test loads the game's scene as the start does, with a fresh persistentDataPath and the
// console, where the stand-ins write, captured.
public abstract class SceneTest : IDisposable
{
    /// <summary>
    /// The original writer is kept so that Dispose can restore it.
    /// </summary>
    readonly TextWriter console = Console.Out;
    readonly StringWriter output = new StringWriter();
    protected MenuController menu;

    protected SceneTest()
    {
        // xUnit builds a new instance for each test, so each test gets its own empty directory and
        // no save file carries over between tests.
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        Console.SetOut(output);
    }

    public void Dispose()
    {
        Console.SetOut(console);
        // The recursive delete also removes levels.json and any other files the test wrote.
        Directory.Delete(Application.persistentDataPath, true);
    }

    protected string SavePath
    {
        get { return Path.Combine(Application.persistentDataPath, "levels.json"); }
    }

    protected string[] Lines()
    {
        // Output that ends with a newline leaves an empty last element, and Contains matches whole
        // lines only.
        return output.ToString().Split(Environment.NewLine);
    }

    protected void Load()
    {
        Scene.Load();
        // menu is looked up again after each Load so that it refers to the controller of the newly
        // loaded scene.
        menu = Find<MenuController>("MenuController");
    }

    protected static T Find<T>(string name)
    {
        // GameObject.Find only finds active objects, and a missing name throws a
        // NullReferenceException here.
        return GameObject.Find(name).GetComponent<T>();
    }

    protected static JsonData DefaultProgress()
    {
        // Each call parses the file again, so every test edits its own copy of the default
        // progress.
        return JsonMapper.ToObject(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "levels.json")));
    }

    protected static void SetLevel(JsonData progress, int stage, int level, object isComplete, double personalRecord, int starsAchieved)
    {
        // Levels are numbered from 1 and stored from index 0.
        JsonData entry = progress["Stage" + stage][level - 1];
        // A string argument is stored as a JSON string, which lets tests check the "True" spelling
        // as well as a real boolean.
        entry["isComplete"] = isComplete is bool complete ? new JsonData(complete) : new JsonData((string)isComplete);
        entry["personalRecord"] = personalRecord;
        entry["starsAchieved"] = starsAchieved;
    }

    protected void Save(JsonData progress)
    {
        File.WriteAllText(SavePath, progress.ToJson());
    }

    Transform StagePanel(int stage)
    {
        return menu.levelSelectionCanvas.transform.Find("StagePanel_" + stage);
    }

    protected List<Transform> Grid(int stage)
    {
        // Casting the transform lists its direct children in sibling order, which is the order of
        // the levels.
        return StagePanel(stage).Find("GridPanel").Cast<Transform>().ToList();
    }

    protected Transform Button(int stage, int level)
    {
        return Grid(stage)[level - 1];
    }

    protected static string Text(Transform button, string child)
    {
        return button.Find(child).GetComponent<Text>().text;
    }

    protected string UnlockText(int stage)
    {
        return StagePanel(stage).Find("UnlockText").GetComponent<Text>().text;
    }

    protected static int StarsShown(Transform button)
    {
        // The count of active star images is between 0 and 3.
        return new[] { "Star1", "Star2", "Star3" }.Count(star => button.Find(star).gameObject.activeSelf);
    }
}
