/*
 * Holds the skill gauge as an integer and draws it across a row of images, each image worth
 * SinglePerSwipe units. Charge, Empty, Cost and Load set current first and then animate or redraw
 * the images. Empty, Charge and Load stop any running fill animation before starting their own.
 * Charge and Empty also hide or advance SkillAdsPotion. The value is stored in PlayerPrefs under a
 * single key.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class SkillBar : InitMonoBehaviour, ISaveLoad
{
    [SerializeField] [Range(0.001f, 5)] private float duration;
    [SerializeField] private int SinglePerSwipe;
    [SerializeField] private Color Full = Color.white;
    [SerializeField] private Color Half = Color.white;
    [SerializeField] [HideInInspector] private SkillAdsPotion SkillAdsPotion;
    [SerializeField] [HideInInspector] private Image[] Children;

    private int current;

    /// <summary>
    /// With 4 images and SinglePerSwipe 5, MAX is 20.
    /// </summary>
    public int MAX { get { return SinglePerSwipe * Children.Length; } }

    private float getPercent { get { return (float)current / MAX; } } 

    public void Empty()
    {
        SkillAdsPotion.SetActive(false);
        int tmp = current;
        current = 0;
        StopAllCoroutines();
        StartCoroutine(FillAnim(tmp, 0, duration));
    }

    public void Charge(int amount = 1, float t = 0)
    {
        int tmp = current;
        // Clamped at MAX. Reaching MAX hides the ad potion instead of passing its turn.
        current = Mathf.Min(current + amount, MAX);

        if (current == MAX)
            SkillAdsPotion.SetActive(false);
        else
            SkillAdsPotion.PassTurn();

        StopAllCoroutines();
        // A t of 0 means the inspector duration is used.
        StartCoroutine(FillAnim(tmp, current, t == 0 ? duration : t));
    }

    IEnumerator FillAnim(int start, int end, float t)
    {
        float startTime = Time.time;

        // percent is recomputed from elapsed time each frame, so the lerp follows real time. Once
        // the loop exits at 1 or above, FillImages(end) draws the exact target.
        for (float percent = 0; percent < 1; percent = (Time.time - startTime) / t)
        {
            FillImages((int)Mathf.Lerp(start, end, percent));
            yield return null;
        }

        FillImages(end);
    }

    void FillImages(int amount)
    {
        for (int i = 0; i < Children.Length; i++)
        {
            // Each full image uses up SinglePerSwipe units. Amount 12 with SinglePerSwipe 5 fills
            // two images and leaves 2, so the third image gets 0.4 in the Half color and the rest
            // are emptied.
            if (amount >= SinglePerSwipe)
            {
                Children[i].fillAmount = 1;
                Children[i].color = Full;
                amount -= SinglePerSwipe;

            }
            else
            {
                Children[i].fillAmount = (float)amount / SinglePerSwipe;
                Children[i].color = Half;

                for (int j = i + 1; j < Children.Length; j++)
                {
                    Children[j].fillAmount = 0;
                }
                break;
            }
        }
    }

    public void Cost(int bars)
    {
        // Subtracts with no lower bound; CanCost tests the same bars * SinglePerSwipe amount. The
        // bar is redrawn at once, with no animation.
        current -= bars * SinglePerSwipe;
        StopAllCoroutines();
        FillImages(current);
    }

    public bool CanCost(int bars)
    {
        return current >= bars * SinglePerSwipe;
    }
    
    const string key = "Skill";
    public bool Save()
    {
        PlayerPrefs.SetInt(key, current);
        return true;
    }
    public bool Load()
    {
        // A missing key reads as 0. The bar animates up from empty to the stored value.
        current = PlayerPrefs.GetInt(key);
        SkillAdsPotion.SetActive(false);
        StopAllCoroutines();
        StartCoroutine(FillAnim(0, current, duration));
        return true;
    }
}
