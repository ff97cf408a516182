// Stand-in for the ad service (UnityEngine.Advertisements) and for the phone's Java side
// (AndroidJavaClass / AndroidJavaObject). No ad is played and no Java runs: each prints a line.
using System.Linq;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public System.Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        /// <summary>What the viewer does with the next ad: Finished unless a test sets another.</summary>
        public static ShowResult result { get; set; } = ShowResult.Finished;
        public static bool isInitialized { get { return true; } }
        public static bool isShowing { get; private set; }
        public static bool IsReady() { return true; }
        public static void Show(ShowOptions options)
        {
            isShowing = true;
            Debug.Log("ad: shown");
            isShowing = false;
            options.resultCallback?.Invoke(result);
        }
    }
}

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        readonly string className;

        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        protected object Run<T>(string what, object[] args)
        {
            Debug.Log($"android: {className}.{what}({string.Join(", ", args.Select(a => a?.ToString()))})");
            return typeof(T) == typeof(AndroidJavaObject) ? new AndroidJavaObject(className) : (object)default(T);
        }

        public void Call(string methodName, params object[] args) { Run<object>(methodName, args); }
        public T CallStatic<T>(string methodName, params object[] args) { return (T)Run<T>(methodName, args); }
        public T GetStatic<T>(string fieldName)
        {
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(fieldName) : default(T);
        }
        public override string ToString() { return className; }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
