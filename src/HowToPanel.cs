/*
 * Pages through how-to screenshots with matching text from TextSet, and goes back to page one each
 * time it is enabled. Stepping past the last page resets it, hides this panel and closes every
 * PanelManager panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class HowToPanel: MonoBehaviour
{
    [SerializeField] Sprite[] HowToSteps;
    [SerializeField] GameObject Self;
    [SerializeField] Image ScreenShot;
    [SerializeField] Text Explained;

    int pageNo;

    public void DisablePanel()
    {
        Self.SetActive(false);
    }
    void OnEnable()
    {
        BackToPageOne();
    }
    public void BackToPageOne()
    {
        pageNo = 0;
        ScreenShot.sprite = HowToSteps[pageNo];
        Explained.text = TextSet.Get.HowTo[pageNo];
    }
    public void NextButton()
    {
        pageNo++;
        // Pages end at the shorter of the sprite and text arrays, so with 5 sprites and 4 texts,
        // page index 4 already wraps.
        if (pageNo >= HowToSteps.Length 
            || pageNo >= TextSet.Get.HowTo.Length)
        {
            BackToPageOne();

            #region disable all panel

            DisablePanel();

            foreach (var item in FindObjectsOfType<PanelManager>())
			{
                item.DisablePanel();
                item.panelActive = false;
            }
            #endregion
        }
        else
        {
            ScreenShot.sprite = HowToSteps[pageNo];
            Explained.text = TextSet.Get.HowTo[pageNo];
        }
    }
}
