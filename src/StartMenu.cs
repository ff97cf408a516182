/*
 * Shows the choose and start buttons and wires their clicks. Choose opens the gallery and makes
 * the stools clickable. Start closes the gallery, calls TileMap.RandomGen twice and starts the
 * game through GridManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class StartMenu : InitMonoBehaviour
{
    [SerializeField] private Button chooseButton, startButton;
    [SerializeField] [HideInInspector] private Gallery Gallery;
    [SerializeField] [HideInInspector] private Stool[] EveryStool;

    void Awake()
    {
        GridManager GridManager = FindObjectOfType<GridManager>();
        TileMap TileMap = FindObjectOfType<TileMap>();
        // The menu buttons start hidden.
        MenuActive(false);

        chooseButton.onClick.AddListener(() =>
        {
            MenuActive(false);
            Gallery.SetActive(true);
            foreach (var stool in EveryStool)
                stool.collider.enabled = true;
        });

        startButton.onClick.AddListener(() =>
        {
            MenuActive(false);
            Gallery.SetActive(false);
            TileMap.RandomGen();
            TileMap.RandomGen();
            GridManager.StartGame();
        });
    }

    public void MenuActive(bool value)
    {
        // Stool colliders are disabled whenever the menu is shown or hidden, so stools are
        // clickable only after the choose button turns them back on.
        foreach (var stool in EveryStool)
            stool.collider.enabled = false;
        if (value) Gallery.SetActive(false);
        chooseButton.gameObject.SetActive(value);
        startButton.gameObject.SetActive(value);
    }
}
