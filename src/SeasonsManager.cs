using UnityEngine;

/// <summary>
/// The season of the game's date; it initialises itself on waking unless a scene asks to do it on
/// demand.
/// </summary>
public class SeasonsManager : UnitySingleton<SeasonsManager>
{
    public static bool InitOnDemand;
    public string Season;
    public bool IsInitialized;

    protected override void Awake()
    {
        if (!InitOnDemand)
            base.Awake();
    }

    public override void Init()
    {
        string[] seasons = { "Winter", "Spring", "Summer", "Autumn" };
        Season = seasons[TimeManager.Instance.Date.Month % 12 / 3];
        IsInitialized = true;
        Debug.Log("Seasons initialised: " + Season);
    }
}
