/*
 * Builds one hidden line per tile prefab, stacked in equal bands under Texts, each with that
 * prefab's sprite. ShowReceipt writes the counts, shows only the non-zero lines, then activates
 * every direct child. HideReceipt deactivates them.
 */
using UnityEngine;
using UnityEngine.UI;

public class Receipt : MonoBehaviour
{
    [SerializeField]
    RectTransform Texts;
    [SerializeField]
    RectTransform Line;

    GameObject[] EveryLine;

    private void Awake()
    {
        var tilePrefabs = FindObjectOfType<TileMap>().tilePrefabs;

        EveryLine = new GameObject[tilePrefabs.Length];
        float height = 1.0f / EveryLine.Length;
        for(int i = 0; i < EveryLine.Length; i++)
        {
            var newLine = Instantiate(Line, Texts);
            newLine.gameObject.SetActive(false);
            newLine.sizeDelta = Vector2.zero;
            
            newLine.anchorMin = new Vector2(0, 1-(i+1)*height);
            newLine.anchorMax = new Vector2(1, 1-i*height);

            newLine.GetComponentInChildren<Image>().sprite = tilePrefabs[i].sprite;

            EveryLine[i] = newLine.gameObject;
        }
        HideReceipt();
    }

    public void ShowReceipt(int[] counts)
    {
        // counts[0] is skipped and counts[i + 1] goes to line i, matching tile numbers that start
        // at 1; counts may hold at most one more entry than there are lines.
        for(int i = 0; i < counts.Length-1; i++)
        {
            EveryLine[i].GetComponentInChildren<Text>().text = $"X {counts[i+1]}";
            EveryLine[i].SetActive(counts[i + 1] != 0);
        }

        foreach (Transform t in transform)
        {
            t.gameObject.SetActive(true);
        }
    }
    public void HideReceipt()
    {
        foreach (Transform t in transform)
        {
            t.gameObject.SetActive(false);
        }
    }
}
