using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Runs the play loop. BeginDrag follows one finger on the touch area and sets moveDir once the
/// swipe is long enough. Each turn, WaitUserInput waits for a queued skill in CharFunc or a valid
/// moveDir. It then acts, spawns new tiles, saves and checks for game over. When the game is over
/// it shows the animator and bakes on the next press. ReadyGame and StartGame switch menus, the
/// bake button and stool colliders between setup and play.
/// </summary>
public class GridManager : InitMonoBehaviour
{
    [Range(0, 1)]
    public float minVP;
    [SerializeField]
    EventTrigger TouchArea;
    [SerializeField]
    GameObject GameOverAnimator;
    [SerializeField]
    Button BakeButton;

    public IEnumerator CharFunc;

    MoveDirection moveDir;

    [SerializeField, HideInInspector]
    TileMap TileMap;
    [SerializeField, HideInInspector]
    SkillBar Mana;
    [SerializeField, HideInInspector]
    StartMenu StartMenu;
    [SerializeField, HideInInspector]
    LoadMenu LoadMenu;
    [SerializeField, HideInInspector]
    Bakery Bakery;
    [SerializeField, HideInInspector]
    Stool[] EveryStool;
    [SerializeField, HideInInspector]
    Gallery Gallery;

    private void Awake()
    {
        TouchArea.AddEvent(EventTriggerType.BeginDrag, (BaseEventData e) =>
        {
            StartCoroutine(BeginDrag(e));
        });
    }
    
    IEnumerator BeginDrag(BaseEventData e)
    {
        var pe = e as PointerEventData;

        Vector2 begin = pe.position;
        Vector2 end = begin;
        
        var pointerID = pe.pointerId;

        // Only touches are read: when the finger is lifted, or on a device with no touches, the
        // loop ends and moveDir returns to None.
        while (Input.touches.Any(t => t.fingerId == pointerID))
        {
            end = Input.touches.First(t => t.fingerId == pointerID).position;

            // Each axis is divided by its screen size: 300 px left on a 1080-wide screen gives x
            // about -0.28, which passes a minVP of 0.2 as Left.
            Vector2 vp = end - begin;
            vp.x /= Screen.width;
            vp.y /= Screen.height;

            if(vp.magnitude > minVP)
            {
                // When both axes are equal, the swipe counts as vertical.
                if(Mathf.Abs(vp.x) > Mathf.Abs(vp.y))
                {
                    if (vp.x < 0)
                        moveDir = MoveDirection.Left;
                    else
                        moveDir = MoveDirection.Right;
                }
                else
                {
                    if (vp.y > 0)
                        moveDir = MoveDirection.Up;
                    else
                        moveDir = MoveDirection.Down;
                }
                yield break;
            }
            yield return null;
        }
        
        moveDir = MoveDirection.None;
    }

    public void ReadyGame()
    {
        GameOverAnimator.SetActive(false);

        TileMap.ResetMap();
        
        BakeButton.gameObject.SetActive(false);
        StartMenu.MenuActive(true);

        LoadMenu.MenuActive(false);

        Mana.Empty();

        foreach (var stool in EveryStool)
            stool.collider.enabled = true;
    }
    
    public void StartGame()
    {
        // A skill queued before the game started is dropped.
        CharFunc = null;
        
        BakeButton.gameObject.SetActive(true);
        StartMenu.MenuActive(false);
        
        LoadMenu.MenuActive(false);
        Gallery.SetActive(false);
        
        foreach (var stool in EveryStool)
        {
            // Stools cannot be clicked during play; ReadyGame enables them again.
            stool.collider.enabled = false;
            stool.SetHighlight(false);
        }
        
        StartCoroutine(WaitUserInput());
    }

    IEnumerator WaitUserInput()
    {
        bool gameOver = TileMap.isGameOver;

        while (!gameOver)
        {
            // Resetting each turn stops a swipe from the last turn from repeating.
            moveDir = MoveDirection.None;
            bool skillUsed = false;
            while(true)
            {
                yield return null;

                // A queued skill is handled before a move arriving in the same frame.
                if(CharFunc != null)
                {
                    yield return StartCoroutine(CharFunc);
                    CharFunc = null;

                    skillUsed = true;
                    break;
                }
                if(moveDir != MoveDirection.None)
                {
                    // An impossible move is discarded and the loop waits for the next swipe; each
                    // valid move charges one mana.
                    if (TileMap.CanMoveTiles(moveDir))
                    {
                        Mana.Charge(1);

                        yield return StartCoroutine(TileMap.MoveTiles(moveDir));

                        break;
                    }
                    moveDir = MoveDirection.None;
                }
            }

            // A skill spawns no new tiles, and the game saves only while moves remain.
            if (skillUsed)
            {
                gameOver = !TileMap.isMovesLeft;
                if (!gameOver)
                    SaveLoadManager.Save();
            }
            else if (!TileMap.isLastObject)
            {
                TileMap.RandomGen();
                TileMap.TryDummyGen();
                SaveLoadManager.Save();
                gameOver = !TileMap.isMovesLeft;
            }
            else
            {
                gameOver = true;
            }
        }

        GameOverAnimator.SetActive(true);
        // Waits for a new press of the mouse button, then bakes the board.
        yield return new WaitUntil(() => Input.GetMouseButtonDown(0));

        Bakery.Bake();
    }
}
