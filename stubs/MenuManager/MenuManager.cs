// Stand-in for the asset-store menu plug-in (MenuManager, MenuWindow, Action): a small working
// replacement with only the members and actions the scripts call, written from its callers.
using UnityEngine;

public enum Action
{
    close_MenuManager,
    GoToWindow
}

public class MenuManager : MonoBehaviour
{
    public MenuWindow[] windows;

    /// <summary>close_MenuManager closes the windows and disables the manager.</summary>
    public void SetAction(Action action)
    {
        if (action != Action.close_MenuManager) return;
        foreach (MenuWindow w in windows) w.enabled = false;
        enabled = false;
    }
}

public class MenuWindow : MonoBehaviour
{
    public string caption = "Menu";

    /// <summary>GoToWindow opens window n of this window's manager and closes the others.</summary>
    public void SetAction(Action action, int n)
    {
        if (action != Action.GoToWindow) return;
        MenuWindow[] windows = GetComponent<MenuManager>().windows;
        for (int i = 0; i < windows.Length; i++) windows[i].enabled = i == n;
    }

    void OnGUI()
    {
        GUI.Label(new Rect(Screen.width / 2 - 100, Screen.height / 2 - 100, 200, 40), caption);
    }
}
