// Stand-in for the game's Android activity (com.unity3d.chatgroup.MyActivity, Java, not in this
// repository). The ad SDK, TapTap sign-in, QQ and the device are not rebuilt: each method says
// what it stands for and that nothing was shown or signed in.
using System;

public class MyActivity
{
    public void initThirdPartySDK()
    {
        Console.WriteLine("initThirdPartySDK: stand-in for the third-party SDKs (ads, TapTap); nothing was initialised");
    }

    public void taptapLogin()
    {
        Console.WriteLine("taptapLogin: stand-in for TapTap sign-in; not signed in");
    }

    public void showVideoAd()
    {
        Console.WriteLine("showVideoAd: stand-in for the video ad; no ad was shown");
    }

    public void showAd()
    {
        Console.WriteLine("showAd: stand-in for the picture ad; no ad was shown");
    }

    public void KillProcess()
    {
        Console.WriteLine("KillProcess: the Player ends");
        Player.ended = true;
    }

    public void joinQQGroup()
    {
        Console.WriteLine("joinQQGroup: stand-in for joining the QQ group; QQ is not here, nothing was opened");
    }

    public void getUniqueID()
    {
        Console.WriteLine("getUniqueID: stand-in for the device's unique id; there is no device");
    }
}
