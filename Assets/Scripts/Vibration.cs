/*
 * Fetches Android's vibrator system service through the current Unity activity in Start, then
 * vibrates the device for a requested number of milliseconds.
 */
using UnityEngine;


[System.Serializable]
public class Vibration : MonoBehaviour {

	private AndroidJavaObject viblator;  

    public void Start() {
		AndroidJavaClass unityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"); 
		viblator = currentActivity.Call<AndroidJavaObject> ("getSystemService", "vibrator");
    }

    public void _Dummy() => Handheld.Vibrate();

    // 一段時間震動(time:震動時間ミリ秒)を実装するメソッド
    public void Vibator(long time)
    {
      // Start must run first, because until then viblator is still unset.
      viblator.Call("vibrate", time);
      Debug.Log ("Vibator: " + time);
    }
}
