/*
 * Loops background music, plays sound effects, and drives the Music and SFX toggle buttons. A
 * toggle enables or disables the AudioSources themselves, and both MainLoop and PlaySingle only
 * play enabled sources, so a muted group stays silent with no further checks. A touch-tracking
 * coroutine plays the drag sound once per touch after it moves past GridManager's threshold.
 * Turning both groups off grants a friend.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class SoundEffect : MonoBehaviour
{
    [SerializeField] private AudioSource Main;
    [SerializeField] private float MainDealy;
    [SerializeField] private AudioSource SkillFail;
    [SerializeField] private AudioSource[] Upgrade;
    [SerializeField] private AudioSource Drag;
    [SerializeField] private AudioSource AdsBell;
    [SerializeField] private AudioSource GaugeUp;
    [SerializeField] private AudioSource BlockImpact;
    [SerializeField] private AudioSource BlockFall;
    [SerializeField] private Button Music;
    [SerializeField] private Button SFX;
    [SerializeField] private Color On;
    [SerializeField] private Color Off;

    /// <summary>
    /// Lists the sources that SetMusicActive toggles together. EverySE does the same for effects
    /// and flattens the Upgrade array.
    /// </summary>
    IEnumerable<AudioSource> EveryBGM()
    {
        yield return Main;
    }

    IEnumerable<AudioSource> EverySE()
    {
        yield return SkillFail;
        foreach (var item in Upgrade)
            yield return item;
        yield return Drag;
        yield return AdsBell;
        yield return GaugeUp;
        yield return BlockImpact;
        yield return BlockFall;
    }

    void Awake()
    {
        // Both groups start enabled, and the buttons are drawn to match before the toggle
        // listeners are attached.
        SetSfxActive(true);
        SetMusicActive(true);
        Music.onClick.AddListener(() => SetMusicActive(!isMusicActive));
        SFX.onClick.AddListener(() => SetSfxActive(!isSfxActive));
        StartCoroutine(MainLoop());
        StartCoroutine(DragService());
    }

    IEnumerator MainLoop()
    {
        while (true)
        {
            // While music is disabled, isPlaying stays false, so the loop only waits out MainDealy
            // and checks again.
            if (Main.enabled) Main.Play();
            yield return new WaitWhile(() => Main.isPlaying);
            yield return new WaitForSeconds(MainDealy);
        }
    }

    IEnumerator DragService()
    {
        var man = FindObjectOfType<GridManager>();

        while (true)
        {
            // Only the first finger that begins a touch is tracked, until it lifts or triggers the
            // sound.
            yield return new WaitUntil(() => Input.touches.Any(t => t.phase == TouchPhase.Began));

            var beginTouch = Input.touches.First(t => t.phase == TouchPhase.Began);
            int fingerId = beginTouch.fingerId;
            Vector2 begin = beginTouch.position;
            Vector2 end = begin;

            while (Input.touches.Any(t => t.fingerId == fingerId))
            {
                end = Input.touches.First(t => t.fingerId == fingerId).position;
                Vector2 vp = end - begin;
                // Dividing by screen size turns the drag into a fraction of each dimension, so the
                // threshold does not depend on resolution. For example, 108 px on a 1080 px wide
                // screen gives 0.1.
                vp.x /= Screen.width;
                vp.y /= Screen.height;

                if (vp.magnitude > man.minVP)
                {
                    Play(Sound.Drag);
                    // break ends tracking for this finger, so one drag plays the sound once even
                    // if the finger keeps moving.
                    break;
                }
                yield return null;
            }
        }
    }

    public enum Sound { SkillFail, Upgrade, Drag, AdsBell, GaugeUp, BlockImpact, BlockFall }

    public void Play(Sound value)
    {
        switch (value)
        {
            case Sound.SkillFail: PlaySingle(SkillFail); break;
            case Sound.Upgrade: PlaySingle(Upgrade); break;
            case Sound.Drag: PlaySingle(Drag); break;
            case Sound.AdsBell: PlaySingle(AdsBell); break;
            case Sound.GaugeUp: PlaySingle(GaugeUp); break;
            case Sound.BlockImpact: PlaySingle(BlockImpact); break;
            case Sound.BlockFall: PlaySingle(BlockFall); break;
        }
    }

    /// <summary>
    /// Stops every enabled source in the group, then plays the one chosen by Random(), so Upgrade
    /// variants cut each other off. An empty or fully disabled group plays nothing.
    /// </summary>
    void PlaySingle(params AudioSource[] sounds)
    {
        var filter = sounds.Where(audio => audio.enabled);
        
        if (filter.Count() > 0)
        {
            foreach (var item in filter)
            {
                item.Stop();
            }
            filter.ToArray().Random().Play();
        }
    }

    void SetMusicActive(bool value)
    {
        foreach (var audio in EveryBGM())
            audio.enabled = value;
        UpdateButton(Music, value);
        isMusicActive = value;
        CheckEarPeace();
    }

    void SetSfxActive(bool value)
    {
        foreach (var audio in EverySE())
            audio.enabled = value;
        UpdateButton(SFX, value);
        isSfxActive = value;
        CheckEarPeace();
    }

    void CheckEarPeace()
    {
        // Runs after either toggle, so whichever group is turned off second triggers the friend.
        if (!isMusicActive && !isSfxActive)
        {
            StartCoroutine(FindObjectOfType<FriendGet>().Get(FriendType.Earpeace));
        }
    }

    void UpdateButton(Button button, bool value)
    {
        Image img = button.GetComponent<Image>();
        Text text = button.GetComponentInChildren<Text>();
        if (value)
        {
            img.color = On;
            text.text = "On";
        }
        else
        {
            img.color = Off;
            text.text = "Off";
        }
    }

    bool isMusicActive, isSfxActive;
}
