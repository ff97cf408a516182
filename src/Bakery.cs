/*
 * Turns the board back into a fresh game. Bake refuses to run twice at once, hides the panels and
 * both menus, stops GridManager's coroutines so its turn loop ends, and starts BakeAnimation. That
 * coroutine slides every unit tile to the origin over bakeDuration seconds, then resets the map.
 * It waits for the receipt check, clears the counter and shows the Dust friend popup. Finally it
 * readies a new game, saves, and clears isBaking through the callback.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class Bakery : InitMonoBehaviour
{
    [SerializeField]
    PanelManager PanelManager;
    [SerializeField, Range(0, 5)]
    float bakeDuration;
    bool isBaking;

    [SerializeField, HideInInspector]
    GridManager GridManager;
    [SerializeField, HideInInspector]
    StartMenu StartMenu;
    [SerializeField, HideInInspector]
    LoadMenu LoadMenu;
    [SerializeField, HideInInspector]
    TileMap TileMap;
    [SerializeField, HideInInspector]
    TileCounter TileCounter;
    [SerializeField, HideInInspector]
    FriendGet FriendGet;
    [SerializeField, HideInInspector]
    GraphicRaycaster GraphicRaycaster;

    public void Bake()
    {
        // isBaking is cleared only by the callback at the very end, so clicks during the animation
        // are ignored.
        if (isBaking) return;
        isBaking = true;
        PanelManager.DisablePanel();

        GridManager.StopAllCoroutines();
        
        StartMenu.MenuActive(false);
        LoadMenu.MenuActive(false);

        StartCoroutine(BakeAnimation(() => isBaking = false));
    }

    IEnumerator BakeAnimation(Action callBack)
    {
        float startTime = Time.time;

        // Start positions are captured once, so each frame lerps from where the tile was, not from
        // its current position.
        var EveryTileAndPos = TileMap.UnitTiles().Select(tile =>
                    new { tile, startPos = tile.transform.position }).ToArray();

        GraphicRaycaster.enabled = false;

        // percent is recomputed after each frame: with bakeDuration 2 and 1 second elapsed it is
        // 0.5, so tiles sit halfway; with bakeDuration 0 the loop ends after its first frame.
        for(float percent = 0; percent < 1; percent = (Time.time - startTime) / bakeDuration)
        {
            foreach (var tileAndPos in EveryTileAndPos)
            {
                tileAndPos.tile.transform.position = Vector3.Lerp(tileAndPos.startPos, Vector3.zero, percent);
            }
            yield return null;
        }
        // The loop can stop with percent just below 1, so every tile is snapped exactly to zero
        // here.
        foreach (var tile in TileMap.UnitTiles())
        {
            tile.transform.position = Vector3.zero;
        }
        yield return null;
        TileMap.ResetMap();

        // The receipt must finish reading the counts before Clear wipes them.
        yield return StartCoroutine(TileCounter.CheckReceipt());
        TileCounter.Clear(true);
        
        GraphicRaycaster.enabled = true;

        yield return StartCoroutine(FriendGet.Get(FriendType.Dust));

        GridManager.ReadyGame();

        SaveLoadManager.Save();

        callBack?.Invoke();
    }
}
