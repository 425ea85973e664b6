/*
 * When unlocked, instantiates the currentLevel-th prefab (counting from 1) in its stage's
 * Resources folder and switches the menu to the in-game UI.
 */
using UnityEngine;

public class LevelButton : MonoBehaviour
{
    public int currentStage;
    public int currentLevel;
    //LevelSelection unlocks the button
    public bool isLocked = true;

    public void LevelPressed()
    {
        if (isLocked)
        {
            return;
        }
        Object[] levels = Resources.LoadAll("Level Prefabs/Stage" + currentStage);
        Instantiate(levels[currentLevel - 1]);
        GameObject.Find("MenuController").GetComponent<MenuController>().SetGameUI();
    }
}
