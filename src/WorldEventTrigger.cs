/*
 * Passes Unity's mouse callbacks on this collider to C# events and skips any event with no
 * subscribers; MouseClick fires only on a release over the same collider that was pressed.
 */
using UnityEngine;

public class WorldEventTrigger : MonoBehaviour
{
    public event System.Action MouseDrag
        , MouseDown, MouseUp, MouseClick;
    void OnMouseDrag(){
        if (MouseDrag == null)
            return;
        MouseDrag();
    }
    void OnMouseDown(){
		if (MouseDown == null)
			return;
		MouseDown();
	}
	void OnMouseUp(){
		if (MouseUp == null)
			return;
		MouseUp();
	}
	void OnMouseUpAsButton(){
		if (MouseClick == null)
			return;
		MouseClick();
	}
}
