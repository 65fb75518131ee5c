// WhatsUpPlugin stand-in: asks the device for installed apps; none is installed unless a test installs one, a launch is only logged.
using System.Collections.Generic;
using UnityEngine;

public class WhatsUpPlugin : MonoBehaviour
{
    /// <summary>Test hook: the other apps on the device (package names); empty unless a test adds one.</summary>
    public static readonly HashSet<string> InstalledForTests = new HashSet<string>();

    public bool IsAppInstalled(string packageName)
    {
        return InstalledForTests.Contains(packageName);
    }

    public void LaunchApp(string packageName)
    {
        Debug.Log("WhatsUpPlugin: launch " + packageName);
    }
}
