/*
 * Shows the total count for one tile power from the shared TileCounter each time this object is
 * enabled. Once that count is positive, it swaps in the unlocked sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class TileCumulative : MonoBehaviour
{
    [SerializeField] private Image TileImage;
    [SerializeField] private Sprite TileUnlocked;
    [SerializeField] private Text Quantity;
    [SerializeField] private byte tilePower;

    static TileCounter _tc;
    /// <summary>
    /// Looked up once and cached in a static field shared by all instances.
    /// </summary>
    static TileCounter TileCounter { get { return _tc ?? (_tc = FindObjectOfType<TileCounter>()); } }

    void OnEnable()
    {
        Quantity.text = TileCounter[tilePower].ToString();
        if (TileCounter[tilePower] > 0)
            TileImage.sprite = TileUnlocked;
    }
}
