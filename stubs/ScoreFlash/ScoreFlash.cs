// Stand-in for the ScoreFlash asset-store plug-in (on-screen score messages): a small working
// replacement with only the members the scripts call, written from its callers.
using System.Collections.Generic;
using UnityEngine;

public class ScoreFlash : MonoBehaviour
{
    static ScoreFlash instance;
    public float showSeconds = 2f;
    readonly List<KeyValuePair<string, float>> messages = new List<KeyValuePair<string, float>>();

    /// <summary>The scene's ScoreFlash, made if there is none.</summary>
    public static ScoreFlash Instance
    {
        get
        {
            if (!instance) instance = new GameObject("ScoreFlash").AddComponent<ScoreFlash>();
            return instance;
        }
    }

    void Awake()
    {
        instance = this;
    }

    /// <summary>Shows the message on screen for a short while.</summary>
    public void PushLocal(object message)
    {
        messages.Add(new KeyValuePair<string, float>(message.ToString(), Time.realtimeSinceStartup + showSeconds));
    }

    void OnGUI()
    {
        messages.RemoveAll(m => m.Value < Time.realtimeSinceStartup);
        for (int i = 0; i < messages.Count; i++)
            GUI.Label(new Rect(Screen.width / 2 - 100, Screen.height / 3 + i * 30, 200, 30), messages[i].Key);
    }
}
