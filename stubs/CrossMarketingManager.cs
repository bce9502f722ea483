// Plain stand-in for the cross-promotion plug-in (no promotion service): show() logs and counts.
using UnityEngine;

namespace Percent;

public class CrossMarketingManager
{
    public static bool DidShowed;
    static CrossMarketingManager instance;
    public static CrossMarketingManager Instance => instance ??= new CrossMarketingManager();
    public int Shown;

    public void show()
    {
        DidShowed = true;
        Shown++;
        Debug.Log("CrossMarketingManager: cross-promotion shown");
    }
}
