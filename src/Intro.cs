/*
 * Hides target and gives it a component that loads build-index scene 1 whenever target is next
 * enabled.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Intro : MonoBehaviour
{
    public GameObject target;
    void Awake()
    {
        target.SetActive(false);
        target.AddComponent<LoadScene>().buildIndex = 1;
    }

    class LoadScene : MonoBehaviour
    {
        public int buildIndex;
        private void OnEnable()
        {
            SceneManager.LoadScene(buildIndex);
        }
    }
}
