/*
 * The reset button bakes the board and the continue button starts the saved game. Both buttons
 * start hidden until MenuActive(true) shows them.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadMenu : MonoBehaviour
{
    [SerializeField]
    Button resetButton;
    [SerializeField]
    Button continueButton;

    private void Awake()
    {
        var bakery = FindObjectOfType<Bakery>();
        var gridManager = FindObjectOfType<GridManager>();

        resetButton.onClick.AddListener(() => { bakery.Bake(); });
        continueButton.onClick.AddListener(() => { gridManager.StartGame(); });

        MenuActive(false);
    }
    public void MenuActive(bool value)
    {
        resetButton.gameObject.SetActive(value);
        continueButton.gameObject.SetActive(value);
    }
}
