/*
 * Reads the level selection back out of the scene after PlayPressed. Each stage gives one line
 * with its stage and unlock texts, then one line per level button. A button is shown as locked
 * when its lock image is active; otherwise the line gives its time text and how many of its three
 * star objects are active.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

// Starts the game as Unity would, presses Play and prints the level selection screen.
Scene.Load();
MenuController menu = GameObject.Find("MenuController").GetComponent<MenuController>();
menu.PlayPressed();

for (int s = 1; s <= menu.levelController.totalStages; s++)
{
    Transform stagePanel = GameObject.Find("StagePanel_" + s).transform;
    Console.WriteLine((stagePanel.Find("StageText").GetComponent<Text>().text + "  " + stagePanel.Find("UnlockText").GetComponent<Text>().text).TrimEnd());
    foreach (Transform button in stagePanel.Find("GridPanel"))
    {
        LevelButton levelButton = button.GetComponent<LevelButton>();
        if (button.Find("LockImage").gameObject.activeSelf)
        {
            Console.WriteLine("  level " + levelButton.currentLevel + ": locked");
            continue;
        }
        int stars = 0;
        foreach (string star in new[] { "Star1", "Star2", "Star3" })
        {
            stars += button.Find(star).gameObject.activeSelf ? 1 : 0;
        }
        Console.WriteLine("  level " + levelButton.currentLevel + ": " + button.Find("TimeText").GetComponent<Text>().text + ", " + stars + " stars");
    }
}
