// WhatsUpPlugin stand-in: asks the device for installed apps; no app is installed here, a launch is only logged.
using UnityEngine;

public class WhatsUpPlugin : MonoBehaviour
{
    public bool IsAppInstalled(string packageName)
    {
        return false;
    }

    public void LaunchApp(string packageName)
    {
        Debug.Log("WhatsUpPlugin: launch " + packageName);
    }
}
