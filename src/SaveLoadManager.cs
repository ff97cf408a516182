/*
 * On Start, caches the scene's managers in static fields and loads. Friends and the counter load
 * first. If the tile map has a save, the continue/reset menu shows and mana is restored; otherwise
 * a fresh game is readied. The static Save writes each part, then flushes PlayerPrefs. It relies
 * on Start having filled the fields.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SaveLoadManager : MonoBehaviour
{
    static GridManager GridManager;
    static TileMap TileMap;
    static SkillBar Mana;
    static Friends Friends;
    static TileCounter TileCounter;

    void Start()
    {
        GridManager = FindObjectOfType<GridManager>();
        TileMap = FindObjectOfType<TileMap>();
        Mana = FindObjectOfType<SkillBar>();
        Friends = FindObjectOfType<Friends>();
        TileCounter = FindObjectOfType<TileCounter>();

        Load();
    }

    public static void Save()
    {
        TileMap.Save();
        TileCounter.Save();
        Mana.Save();
        Friends.Save();

        PlayerPrefs.Save();
    }
    static void Load()
    {
        Friends.Load();
        TileCounter.Load();

        if (TileMap.Load())
        {
            FindObjectOfType<LoadMenu>().MenuActive(true);
            Mana.Load();
        }
        else
        {
            GridManager.ReadyGame();
        }
    }
}
