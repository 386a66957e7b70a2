// Stand-in for the module SDK: logs the module entered.
using UnityEngine;

public class ModuleManager
{
    public static readonly ModuleManager Instance = new ModuleManager();

    public void EnterModule(string name, bool showAd)
    {
        Debug.Log("module: " + name + " ads=" + showAd);
    }
}
