/*
 * Holds localized texts loaded from Resources and caches one instance statically. Get loads the
 * asset named after the system language on first use, falling back to English. Set replaces the
 * cache and returns whether the load succeeded.
 */
using UnityEngine;

public class TextSet : ScriptableObject
{
    private static TextSet current = null;
    [System.Serializable]
    public struct Friend
    {
        public FriendType Type;
        public string Name;
        public string Text;
        public string Hint;
    }
    public string[] HowTo = new string[6];
    public Friend[] Friends;

    private static TextSet Init()
    {
        // The ?? falls back to English only when Load returns a null reference.
        return Resources.Load<TextSet>(Application.systemLanguage.ToString())
        ?? Resources.Load<TextSet>("English");
    }

    public static TextSet Get
    {
        get
        {
            return current ?? (current = Init());
        }
    }

    public static bool Set(SystemLanguage lang)
    {
        return current = Resources.Load<TextSet>(lang.ToString());
    }
}
