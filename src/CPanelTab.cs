/*
 * On click, hides one assigned panel and shows the other, switching between tab pages.
 */
using UnityEngine;

public class CPanelTab : MonoBehaviour
{
    [SerializeField]
    private GameObject ClosePanel;

    [SerializeField]
    private GameObject OpenPanel;


    public void TaskOnClick()
    {
        ClosePanel.SetActive(false);
        OpenPanel.SetActive(true);
    }


}
