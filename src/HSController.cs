using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The game's online high-score client, on "SaveObject". Its calls are coroutines over WWW to the
/// score server at serverUrl, which the scene sets from a setting.
/// </summary>
[Serializable]
public class HSController : MonoBehaviour
{
    public string serverUrl;

    public int[] topfivescores = new int[5];

    public int lengthofscores;

    public int fetchedScore = -1;

    public IEnumerator postScore(string name, string score)
    {
        WWW post = new WWW(serverUrl + "/add?name=" + WWW.EscapeURL(name) + "&score=" + WWW.EscapeURL(score));
        yield return post;
        if (post.error != null)
            Debug.Log("There was an error posting the high score: " + post.error);
    }

    /// <summary>
    /// The server answers one "name TAB score" line a score, best first; up to five are kept.
    /// </summary>
    public IEnumerator getAllScores()
    {
        WWW scores = new WWW(serverUrl + "/top");
        yield return scores;
        if (scores.error != null) {
            Debug.Log("There was an error getting the high scores: " + scores.error);
            yield break;
        }
        string[] lines = scores.text.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
        lengthofscores = Math.Min(lines.Length, topfivescores.Length);
        for (int i = 0; i < lengthofscores; i++)
            topfivescores[i] = int.Parse(lines[i].Split('\t')[1]);
    }

    /// <summary>
    /// fetchedScore becomes the record the server holds, or -1 when it holds none or the call fails.
    /// </summary>
    public IEnumerator checkScores()
    {
        WWW record = new WWW(serverUrl + "/record");
        yield return record;
        int score;
        fetchedScore = record.error == null && int.TryParse(record.text.Trim(), out score) ? score : -1;
    }
}
