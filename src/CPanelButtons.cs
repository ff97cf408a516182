/*
 * Fills a friend list entry from the Friends setting and TextSet entry that match its serialized
 * type. On click it pushes that friend's sprite, text, name, experience fill and master star into
 * the shared FriendStatTouch popup. Both lookups use First, so a type with no matching setting or
 * text entry throws.
 */
using UnityEngine;
using System.Linq;
using UnityEngine.UI;


public class CPanelButtons : MonoBehaviour{
    [SerializeField]
    private FriendType type;

    [SerializeField]
    private Image ExpBar;
    [SerializeField]
    private Image Image;
    [SerializeField]
    private Text Name;
    [SerializeField]
    private GameObject ExpStar;

    private FriendStatTouch FriendStat;
    private Friends Friends;


    /// <summary>
    /// Runs after Awake on the same object, so Friends is already found here. Friends with
    /// experience show their bar, sprite, styled name and, for masters, the star; others show only
    /// the hint text. The star is only ever switched on here.
    /// </summary>
    void OnEnable()
    {
        var setting = Friends.settings.First(set => set.Type == type);
        var textSet = TextSet.Get.Friends.First(t => t.Type == type);
        if (setting.exp > 0)
        {
           ExpBar.fillAmount = setting.expPercent;
           Image.sprite = setting.IdleSprite;
           Name.text = textSet.Name;
           Name.fontSize = 60;
           Name.font = Resources.Load<Font>("Fonts/Jaapokki/Jaapokki-Regular");
            if (setting.isMaster)
            {
              ExpStar.SetActive(true);
            }
        }
        else
           Name.text = TextSet.Get.Friends.First(t => t.Type == type).Hint;
    }
    void Awake()
    {
        FriendStat = FindObjectOfType<FriendStatTouch>();
        this.Friends = FindObjectOfType<Friends>();
    }

    public void TaskOnClick()
    {
        GetFriendStat(type);
    }
    public void DisablePanel()
    {
        FriendStat.Self.SetActive(false);
    }

    /// <summary>
    /// Every popup field is filled either way, but the popup only opens when exp is above zero.
    /// </summary>
    void GetFriendStat(FriendType ftype)
    {
        var setting = Friends.settings.First(set => set.Type == ftype);
        var textSet = TextSet.Get.Friends.First(t => t.Type == ftype);
        FriendStat.FriendImage.sprite = setting.IdleSprite;
        FriendStat.FriendText.text = textSet.Text;
        FriendStat.FriendName.text = textSet.Name;
        FriendStat.Bar.fillAmount = setting.expPercent;
        if (setting.exp > 0)
        {
           FriendStat.Self.SetActive(true);
        }
        if (setting.isMaster)
        {
           FriendStat.ExpStar.SetActive(true);
        }
         else
        {
          FriendStat.ExpStar.SetActive(false);
        }
    }
}
