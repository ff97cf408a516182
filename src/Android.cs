using UnityEngine;

/// <summary>
/// The phone's Java side: android.widget.Toast on the current activity.
/// </summary>
public static class Android
{
    public static AndroidJavaObject context
    {
        get { return new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity"); }
    }

    public class Toast
    {
        public const int LENGTH_SHORT = 0;
        AndroidJavaObject toast;

        public static Toast makeText(AndroidJavaObject context, string text, int duration)
        {
            var toastClass = new AndroidJavaClass("android.widget.Toast");
            return new Toast { toast = toastClass.CallStatic<AndroidJavaObject>("makeText", context, text, duration) };
        }

        public void show()
        {
            toast.Call("show");
        }

        public void cancel()
        {
            toast.Call("cancel");
        }
    }
}
