/*
 * Counts tiles per power for the current round and in total. Add increments the round count, and
 * Clear can add the round into the totals before zeroing it. CheckReceipt shows the round counts,
 * waits for a click and grants friends for high tiles. Save and Load store both arrays in
 * PlayerPrefs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TileCounter : MonoBehaviour, ISaveLoad
{
    const int TileTypeLength = 14;
    int[] AccCount = new int[TileTypeLength];
    int[] CurCount = new int[TileTypeLength];

    /// <summary>
    /// The indexer returns totals only, so the current round is counted only after Clear(true).
    /// </summary>
    public int this[byte power] { get { return AccCount[power]; } }

    public void Clear(bool calcAcc = false)
    {
        if (calcAcc)
            for (int i = 0; i < TileTypeLength; i++)
                AccCount[i] += CurCount[i];

        for (int i = 0; i < TileTypeLength; i++)
            CurCount[i] = 0;
    }

    public void Add(byte power)
    {
        ++CurCount[power];
    }

    public IEnumerator CheckReceipt()
    {
        Receipt receipt = FindObjectOfType<Receipt>();
        receipt.ShowReceipt(CurCount); 
        yield return new WaitUntil(() => Input.GetMouseButtonDown(0));
        FriendGet fg = FindObjectOfType<FriendGet>();
        // Index 10 holds tiles of value 1024, and index 11 holds 2048, per Tile.Values.
        if (CurCount[10] > 0)
            yield return StartCoroutine(fg.Get(FriendType.Aloe));
        if (CurCount[11] > 0)
            yield return StartCoroutine(fg.Get(FriendType.Narae));
        receipt.HideReceipt();
    }

    public bool Save()
    {
        for (int i = 0; i < TileTypeLength; i++)
        {
            // Keys are the array name plus the index, for example "AccCount3".
            PlayerPrefs.SetInt("AccCount" + i, AccCount[i]);
            PlayerPrefs.SetInt("CurCount" + i, CurCount[i]);
        }
        return true;
    }

    public bool Load()
    {
        for (int i = 0; i < TileTypeLength; i++)
        {
            AccCount[i] = PlayerPrefs.GetInt("AccCount" + i);
            CurCount[i] = PlayerPrefs.GetInt("CurCount" + i);
        }
        return true;
    }
}
