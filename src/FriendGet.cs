/*
 * Shows the first-meeting popup for a friend type. Get does nothing once that friend has any exp.
 * Otherwise it fills the image and texts, raises exp to 1 and saves, so the popup never returns.
 * It then waits for a full click and hides the popup. While waiting, the first GraphicRaycaster
 * found is disabled so the click does not reach the UI below.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class FriendGet : MonoBehaviour
{
    [SerializeField]
    public GameObject Master;
    [SerializeField]
    Image FriendImage;
    [SerializeField]
    Text HeadText;
    [SerializeField]
    Text BodyText;

    private void ApplySprite(Sprite friendSprite, string headString, string bodyString)
    {
        FriendImage.sprite = friendSprite;
        HeadText.text = headString;
        BodyText.text = bodyString;
        Master.SetActive(true);
    }

    public IEnumerator Get(FriendType Type)
    {
        var friends = FindObjectOfType<Friends>();
        var setting = friends.settings.First(set => set.Type == Type);

        if (setting.exp != 0)
            yield break;

        var targetText = TextSet.Get.Friends.First(t => t.Type == Type);

        ApplySprite(setting.IdleSprite, targetText.Name, targetText.Text);

        setting.exp++;
        SaveLoadManager.Save();

        yield return StartCoroutine(WaitUserInput());

        Master.SetActive(false);
    }

    private IEnumerator WaitUserInput()
    {
        GraphicRaycaster gr = FindObjectOfType<GraphicRaycaster>();
        gr.enabled = false;

        // Skipping a frame keeps the click that opened the popup from closing it at once.
        yield return null;

        yield return new WaitUntil(() => Input.GetMouseButtonDown(0));

        yield return new WaitUntil(() => Input.GetMouseButtonUp(0));

        gr.enabled = true;
    }
}
