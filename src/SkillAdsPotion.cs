/*
 * Shows a rewarded-ad button that can appear as the skill bar charges, and stays up for a limited
 * number of charges. SkillBar.Charge calls PassTurn on each charge that does not fill the bar.
 * PassTurn either counts down the remaining turns or rolls to show the button. ShowAds plays an
 * ad, and checkResult, set as the ad callback in Awake, grants the reward once the ad finishes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

[RequireComponent(typeof(Button))]
public class SkillAdsPotion : MonoBehaviour
{
    private ShowOptions option;
    [SerializeField] private int ActiveTurn;
    [SerializeField] [Range(0f, 1f)] private float PercentPerSwipe;
    [SerializeField] private ParticleSystem RewardParticle;
    [SerializeField] [Range(0.001f, 5)] private float duration;

    private SoundEffect SoundEffect;
    private SkillBar SkillBar;
    private FriendGet FriendGet;
    private int RemainTurn;

    private void Awake()
    {
        option = new ShowOptions { resultCallback = checkResult };
        SoundEffect = FindObjectOfType<SoundEffect>();
        SkillBar = FindObjectOfType<SkillBar>();
        FriendGet = FindObjectOfType<FriendGet>();
    }

    public void SetActive(bool value)
    {
        GetComponent<Button>().targetGraphic.gameObject.SetActive(value);

        var anim = GetComponent<Animator>();
        anim.Rebind();
        anim.enabled = value;

        if (value) SoundEffect.Play(SoundEffect.Sound.AdsBell);
    }

    public void PassTurn()
    {
        bool IsActive = GetComponent<Button>().targetGraphic.gameObject.activeSelf;

        if (IsActive)
        {
            // The pre-decrement keeps the button up for ActiveTurn + 1 passes. With ActiveTurn 3,
            // RemainTurn goes 2, 1, 0, -1, and the button hides on the fourth pass.
            if (--RemainTurn < 0) SetActive(false);
        }
        else
        {
            // Random.value lies in [0,1], so with PercentPerSwipe 0.2 the hidden button appears on
            // about one pass in five.
            if (Random.value < PercentPerSwipe)
            {
                RemainTurn = ActiveTurn;
                SetActive(true);
            }
        }
    }

    public void ShowAds()
    {
        // The ad is shown only when ads are initialized and ready and none is already showing, so
        // repeated taps do not start a second ad.
        if (Advertisement.isInitialized && Advertisement.IsReady() && !Advertisement.isShowing)
            Advertisement.Show(option);
    }

    void checkResult(ShowResult result)
    {
        switch (result)
        {
            // A skipped or failed ad falls to default and grants nothing. A finished ad adds half
            // of MAX over duration, grants a friend and saves.
            case ShowResult.Finished:
                SkillBar.Charge(SkillBar.MAX / 2, duration);
                StartCoroutine(FriendGet.Get(FriendType.Sweetpotato));
                RewardParticle.Play();
                SetActive(false);
                SoundEffect.Play(SoundEffect.Sound.GaugeUp);
                SaveLoadManager.Save();
                break;
            default:
                break;
        }
    }
}
