/*
 * Counts taps on a version button and, after enough of them, grants the Marshmellow friend through
 * FriendGet, then removes itself. Once that friend has experience, a click just destroys this
 * component, which in turn destroys the button component.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System.Collections;

public class Version : InitMonoBehaviour
{
    [SerializeField] Button versionButton;
    [HideInInspector, SerializeField] Friends Friends;

    Android.Toast lastToast;
    /// <summary>
    /// Static, so all instances share the count and it lasts for the session; clicks show 7 down to
    /// 1, and the eighth click grants the friend.
    /// </summary>
    static int tap = 7;

    bool IsDeveloper => Friends.settings.First(s => s.Type == FriendType.Marshmellow).exp > 0;

    void Click(){
        if (IsDeveloper)
            Destroy(this);
        else if (tap > 0)
        {
            lastToast?.cancel();
            lastToast = Android.Toast.makeText(Android.context, $"You are now {tap--} steps away from being a developer.", Android.Toast.LENGTH_SHORT);
            lastToast.show();
        }
        else {
            lastToast?.cancel();
            lastToast = Android.Toast.makeText(Android.context, $"You are now a developer!", Android.Toast.LENGTH_SHORT);
            lastToast.show();
            StartCoroutine(GetMarshmallow());
        }
    }
    IEnumerator GetMarshmallow()
    {
        // Listeners are removed first so further clicks can't start the grant again while Get
        // runs.
        versionButton.onClick.RemoveAllListeners();
        yield return StartCoroutine(FindObjectOfType<FriendGet>().Get(FriendType.Marshmellow));
        Destroy(this);
    }
    void Start()
    {
        versionButton.onClick.AddListener(Click);
    }
    void OnDestroy()
    {
        Destroy(versionButton);
    }
}
