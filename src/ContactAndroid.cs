/*
 * Connects Unity UI callbacks to the Android activity. Awake keeps the first instance in the
 * static field and fetches the static mActivity object from the Java class. Each public method
 * then invokes one Java method on that object, passing no arguments and ignoring any result.
 */
using UnityEngine;
using UnityEngine.UI;

public class ContactAndroid : MonoBehaviour
{
    public static ContactAndroid instance;

    private void Awake()
    {
        if (instance != null)
        {
            // A second copy removes only this component and returns, so the first instance stays
            // in the static field and keeps its activity handle.
            Destroy(this);
            return;
        }
        instance = this;
        _ajc = new AndroidJavaClass("com.unity3d.chatgroup.MyActivity");
        // Every public method below calls through this object, so none of them may run before
        // Awake has set it.
        activity = _ajc.GetStatic<AndroidJavaObject>("mActivity");
    }

    AndroidJavaClass _ajc;

    AndroidJavaObject activity;

    private void Start()
    {
   
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void InitThirdPartySDK()
    {
        activity.Call("initThirdPartySDK");   
    }

    public void OnTaptapLogin()
    {
        activity.Call("taptapLogin");
    }

    public void OnBtnVideoClick()
    {
        activity.Call("showVideoAd");
    }

    public void OnBtnPictureClick()
    {
        activity.Call("showAd");
    }

    public void KillProcess()
    {
        activity.Call("KillProcess");
    }

    /// <summary>
    /// 加入QQ群
    /// </summary>
    public void JoinQQGroup()
    {
        activity.Call("joinQQGroup");
    }

    public void getUniqueID()
    {
        activity.Call("getUniqueID");
    }
}
