using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Game time in seconds since the start; a day lasts WaitTimeDay seconds and the first day
/// begins on the first frame.
/// </summary>
public class TimeManager : UnitySingleton<TimeManager>
{
    public static float WaitTimeDay = 600f;
    public static DateTime StartDate = new DateTime(2021, 3, 1);

    public float GameTime;
    public int Day { get; private set; }

    /// <summary>
    /// Days per second of game time.
    /// </summary>
    public static float GameTimeDaysMultiplier => 1f / WaitTimeDay;

    public DateTime Date => GameToRealTime(GameTime);

    public static DateTime GameToRealTime(float gameTime)
    {
        return StartDate.AddDays(gameTime * GameTimeDaysMultiplier);
    }

    private void Update()
    {
        GameTime += Time.deltaTime;
        var day = Mathf.FloorToInt(GameTime / WaitTimeDay) + 1;
        if (day != Day)
        {
            var oldDay = Day;
            Day = day;
            OnDayChange(oldDay, day);
        }
    }

    /// <summary>
    /// Animals can produce again and workers are rested before the day's totals, prices and
    /// feeding calls.
    /// </summary>
    private void OnDayChange(int oldDay, int newDay)
    {
        foreach (var animal in FindObjectsOfType<Animal>())
        {
            animal.CanProduce = true;
        }
        foreach (var staff in LogisticManager.Instance.Staff)
        {
            staff.Energy = 1f;
        }
        ResourcesManager.Instance.OnDayChange(oldDay, newDay);
        if (MarketManager.Instance != null)
        {
            MarketManager.Instance.OnDayChange();
        }
        foreach (var building in LogisticManager.Instance.GetAllBuildings<AnimalsBuilding>().ToList())
        {
            building.OnDayChange();
        }
    }
}
