/*
 * Toggles one panel from a button and keeps panelActive in step so other code can close it.
 */
using UnityEngine;

public class PanelManager : MonoBehaviour
{
    public bool panelActive;

    [SerializeField] GameObject Panel;
    
    public void TaskOnClick()
    {
        panelActive = !panelActive;
        Panel.SetActive(panelActive);
    }
    public void DisablePanel(){
        panelActive = false;
        Panel.SetActive(false);
    }
}
