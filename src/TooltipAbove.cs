using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The icons shown above a worker or machine, by key, and one progress bar.
/// </summary>
public class TooltipAbove : MonoBehaviour
{
    public List<string> Keys = new List<string>();
    public string ProgressKey;
    public float Progress;

    public void Add(string key)
    {
        if (!Keys.Contains(key))
            Keys.Add(key);
    }

    public void AddProgress(string key, float progress)
    {
        ProgressKey = key;
        Progress = progress;
    }

    public void RemoveProgress()
    {
        ProgressKey = null;
        Progress = 0;
    }

    public void RemoveAll()
    {
        Keys.Clear();
        RemoveProgress();
    }
}
