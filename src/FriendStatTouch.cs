/*
 * Holds the popup's UI references for CPanelButtons to fill, and hides the popup in any frame
 * where the left mouse button is held down.
 */
using UnityEngine;
using Unit = UnityEngine.UI;

public class FriendStatTouch : MonoBehaviour {

    [SerializeField]
    public GameObject Self;

    [SerializeField]
    public Unit.Image FriendImage;

    [SerializeField]
    public Unit.Text FriendName;

    [SerializeField]
    public Unit.Text FriendText;

    [SerializeField]
    public Unit.Image Bar;

    [SerializeField]
    public GameObject ExpStar;



    void Update()
    {
            if (Input.GetMouseButton(0))
            {
                Self.SetActive(false);
            }
    }
}
