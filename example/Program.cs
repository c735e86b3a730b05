/*
 * Runs one of three example scenes from the command line and prints what happens in them. Main
 * picks the scene and the day count from the arguments. Each Run method builds its scene through
 * Scenes, drives it with EngineLoop.Step or EngineLoop.Run, and reads the game's singletons
 * (TimeManager, ContractsManager, MarketManager and others) for the report. The exit code is 1 for
 * an unknown scene, or when EngineLoop.Exceptions holds anything after the run; otherwise it is 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Contracts;
using RootMotion.FinalIK;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// Plays the engine's part: builds the chosen scene and runs its frames, printing what happens.
/// Usage: [farm|promo|staff-test] [days]
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        var scene = args.Length > 0 ? args[0] : "farm";
        // With no arguments the farm runs for 3 days. A second argument that is not a whole number
        // makes int.Parse throw before any scene is built.
        var days = args.Length > 1 ? int.Parse(args[1]) : 3;
        switch (scene)
        {
            case "farm": RunFarm(days); break;
            case "promo": RunPromo(); break;
            case "staff-test": RunStaffTest(); break;
            default:
                Console.Error.WriteLine("Unknown scene " + scene + "; use farm, promo or staff-test.");
                return 1;
        }
        // A scene that ran to the end still fails the process if EngineLoop collected exceptions
        // during its frames.
        return EngineLoop.Exceptions.Count == 0 ? 0 : 1;
    }

    private static string List(Dictionary<Resource, float> amounts)
    {
        // Amounts show at most two decimals and drop trailing zeros: 300 prints as "Feed 300",
        // 12.5 as "Milk 12.5" and 0.333 as "0.33". An empty store reads "nothing".
        return amounts.Count == 0 ? "nothing" : string.Join(", ", amounts.Select(item => item.Key.DisplayName + " " + item.Value.ToString("0.##")));
    }

    private static string Describe(Staff staff)
    {
        // A worker with no CurrentBuilding is reported as outside; the tool part is added only
        // while HasTool is true.
        var where = staff.CurrentBuilding != null ? "in " + staff.CurrentBuilding.Name : "outside";
        var tool = staff.HasTool ? " with " + staff.CurrentTool.name + " in hand" : "";
        return where + ", carrying " + List(staff.StoredResources.AsResourceDictionary) + tool;
    }

    private static void RunFarm(int days)
    {
        var farm = Scenes.BuildFarm();
        // Camera.main finds the camera that Scenes.MakeCamera tagged MainCamera, so this needs
        // BuildFarm to have run first.
        var camera = Camera.main;
        Console.WriteLine("Quality: level {0}, antialiasing {1}, SSAO {2}, water {3}", QualitySettings.GetQualityLevel(),
            camera.GetComponent<Antialiasing>().enabled ? camera.GetComponent<Antialiasing>().mode.ToString() : "off",
            camera.GetComponent<ScreenSpaceAmbientOcclusion>().enabled ? "on" : "off", farm.Quality.WaterMode);

        // Holds the last printed description per worker, so a line is written only when a worker's
        // place, load or tool changes.
        var last = new Dictionary<Staff, string>();
        for (int day = 1; day <= days; day++)
        {
            // The loop ends at the first step that reaches day × WaitTimeDay − 1. For day 2 that
            // is 2 × WaitTimeDay − 1, and the daily summary prints right after.
            while (TimeManager.Instance.GameTime < day * TimeManager.WaitTimeDay - 1)
            {
                EngineLoop.Step();
                foreach (var staff in farm.Workers)
                {
                    var now = Describe(staff);
                    if (!last.TryGetValue(staff, out var before) || before != now)
                    {
                        // The modulo turns total game time into seconds since the start of the
                        // current day.
                        Console.WriteLine("  {0,6:0.0}s {1}: {2}", TimeManager.Instance.GameTime % TimeManager.WaitTimeDay, staff.Header.FullName, now);
                        last[staff] = now;
                    }
                }
            }

            Console.WriteLine("Day {0} ({1:yyyy-MM-dd}, {2}) ends", day, TimeManager.Instance.Date, SeasonsManager.Instance.Season);
            Console.WriteLine("  Warehouse: " + List(farm.Warehouse.StoredResources.AsResourceDictionary));
            Console.WriteLine("  Barn feed: " + List(farm.Barn.StoredResources.AsResourceDictionary) + "; produce waiting: " + List(farm.Barn.StoredProductionResources.AsResourceDictionary));
            Console.WriteLine("  Produced so far: " + List(LogisticManager.Instance.ProducedResources));
            Console.WriteLine("  Prices: " + List(MarketManager.Instance.Prices));
            foreach (var contract in ContractsManager.Instance.Contracts)
            {
                Console.WriteLine("  Contract {0} {1}: {2:0.##}{3}", contract.Resource.DisplayName, contract.Amount, contract.Progress, contract.IsDone ? ", met" : "");
            }
            foreach (var staff in farm.Workers)
            {
                Console.WriteLine("  {0}: {1}, energy {2:0.00}, {3}", staff.Header.FullName, Describe(staff), staff.Energy, staff.IsBusy ? "busy" : "free");
            }
        }
    }

    private static void RunPromo()
    {
        var promo = Scenes.BuildPromo();
        // The scene runs before SeasonsManager is read, so the managers have woken by then.
        EngineLoop.Run(1);
        Console.WriteLine("Promo running: seasons initialised {0}", SeasonsManager.Instance.IsInitialized);
        UnityEngine.Object.Destroy(promo.gameObject);
        // Unity defers Destroy to the end of the frame, so one more step lets the destruction take
        // effect before the second report.
        EngineLoop.Step();
        Console.WriteLine("Promo destroyed: seasons initialised {0}, season {1}", SeasonsManager.Instance.IsInitialized, SeasonsManager.Instance.Season);
    }

    private static void RunStaffTest()
    {
        var tests = Scenes.BuildStaffTest();
        // One step lets StaffTests run before the hands are checked.
        EngineLoop.Step();
        var interaction = tests.Staff.StaffMesh.InteractionSystem;
        foreach (var hand in new[] { FullBodyBipedEffector.LeftHand, FullBodyBipedEffector.RightHand })
        {
            // Prints True only when the hand is in an interaction and its object is the steering
            // wheel itself.
            Console.WriteLine("{0} on {1}: {2}", hand, tests.SteeringWheel.name, interaction.IsInInteraction(hand) && interaction.GetInteractionObject(hand) == tests.SteeringWheel);
        }
    }
}
