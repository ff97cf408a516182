/*
 * Slides a gallery panel up into view and back down by moving its RectTransform over 0.3 seconds
 * in a coroutine. SetActive starts a slide only when the state really changes. The Exit button
 * hides the gallery, clears every stool's highlight and reopens the start menu.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class Gallery : InitMonoBehaviour
{
    [SerializeField] private RectTransform thisRect;
    [SerializeField] private Button Exit;
    /// <summary>
    /// Filled in the editor by InitMonoBehaviour: StartMenu from this object if present, else from
    /// the scene; EveryStool with every Stool in the scene.
    /// </summary>
    [HideInInspector, SerializeField] private StartMenu StartMenu;
    [HideInInspector, SerializeField] private Stool[] EveryStool;

    readonly Vector2 PanelHidden = new Vector2(0, -1200);
    readonly Vector2 PanelShown = new Vector2(0, 0);
    bool isActive;
    const float slideDuration = .3f;

    void Awake()
    {
        isActive = false;
        thisRect.offsetMin = PanelHidden;
        thisRect.offsetMax = PanelHidden;

        Exit.onClick.AddListener(()=> {
            SetActive(false);
            foreach (var stool in EveryStool)
                stool.SetHighlight(false);
            StartMenu.MenuActive(true);
        });
    }
    IEnumerator SlidePanel(bool isSlideUp)
    {
        float startTime = Time.time;
        if (isSlideUp)
        {
            // t is elapsed time over 0.3 s, so after 0.15 s t is 0.5 and both offsets sit at
            // (0,-600); equal offsets move the panel without resizing it.
            for (float t = 0; t < 1; t = (Time.time - startTime) / slideDuration)
            {
                thisRect.offsetMin = Vector2.Lerp(PanelHidden, PanelShown, t);
                thisRect.offsetMax = Vector2.Lerp(PanelHidden, PanelShown, t);
                yield return null;
            }
            // The loop stops before applying a t of 1 or more, so the exact end position is set
            // here.
            thisRect.offsetMin = PanelShown;
            thisRect.offsetMax = PanelShown;
        }
        else
        {
            for (float t = 0; t < 1; t = (Time.time - startTime) / slideDuration)
            {
                thisRect.offsetMin = Vector2.Lerp(PanelShown, PanelHidden, t);
                thisRect.offsetMax = Vector2.Lerp(PanelShown, PanelHidden, t);
                yield return null;
            }
            thisRect.offsetMin = PanelHidden;
            thisRect.offsetMax = PanelHidden;
        }
    }
    public void SetActive(bool value)
    {
        if (isActive != value)
        {
            isActive = value;
            StartCoroutine(SlidePanel(value));
        }
        Exit.gameObject.SetActive(value);
    }
}
