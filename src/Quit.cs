/*
 * Escape toggles a quit confirmation panel and closes every PanelManager, CPanelButtons and
 * HowToPanel panel in the scene; Yes exits the application.
 */
using UnityEngine;

public class Quit : MonoBehaviour
{
	bool panelActive;
	[SerializeField] GameObject Panel;

    void Update(){
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			panelActive = !panelActive;
			Panel.SetActive(panelActive);
			foreach (var panel in FindObjectsOfType<PanelManager>())
			{
				panel.DisablePanel();
				panel.panelActive = false;
			}
			foreach (var stools in FindObjectsOfType<CPanelButtons>())
			{
				stools.DisablePanel();
			}
			foreach (var item in FindObjectsOfType<HowToPanel>())
			{
				item.DisablePanel();
			}
		}
    }
    public void Yes(){
        Application.Quit();
    }
    public void No(){
        Panel.SetActive(false);
        // Resetting the flag makes the next Escape open the panel again.
        panelActive = false;
    }
}
