/*
 * Generates and holds a hireable staff member's identity: colours, gender, name, head, abilities
 * and a wage derived from them. Randomize draws from the shared Randomizer and from GameManager's
 * ability and head tables, so those must be filled before it runs. A season hire gets only the
 * ability named Seasons; others get one or two abilities from the general table.
 */
using Assets.Scripts.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class StaffHeader
{
    public Color[] Colors;

    public bool Female { get; set; }
    public string Name { get; set; }
    public string Surname { get; set; }
    public Dictionary<Ability, float> Abilities { get; set; }
    public float Energy { get; set; }
    public StaffHead Head { get; set; }
    public Guid? Id { get; set; }
    public float WageBase { get; set; }
    public float SeasonsWorkingTo { get; set; }

    public static StaffHeader Randomize(bool season = false)
    {
        var header = new StaffHeader();

        header.Colors = UnitySingleton<Randomizer>.Instance.GetRandomColors(numberOfColors: 4);
        header.Female = UnityEngine.Random.value >= 0.5f;
        header.Name = UnitySingleton<Randomizer>.Instance.GetRandomName(header.Female);
        header.Surname = UnitySingleton<Randomizer>.Instance.GetRandomSurname(header.Female);
        // Integer Range excludes its upper bound, so this is 1 or 2; a duplicate pick below is
        // skipped, not redrawn, so two draws can still leave one ability.
        var abilitiesCount = UnityEngine.Random.Range(1, 3);

        header.Abilities = new Dictionary<Ability, float>();
        if (!season)
        {
            for (int i = 0; i < abilitiesCount; i++)
            {
                var abilityIndex = UnityEngine.Random.Range(0, GameManager.StaffAbilities.Count() - 1);
                var ability = GameManager.StaffAbilities[abilityIndex];
                if (header.Abilities.ContainsKey(ability))
                    continue;
                // Levels snap to fifths: a draw of 0.53 gives 0.53 * 5 = 2.65, which rounds to 3,
                // so the level is 0.6.
                header.Abilities.Add(ability, (float)Math.Round(UnityEngine.Random.Range(0f, 1f) * 5) / 5);
            }
        }
        else
        {
            // First throws if no ability is named exactly Seasons.
            header.Abilities.Add(GameManager.StaffAbilities.First(item => item.Name == "Seasons"), (float)Math.Round(UnityEngine.Random.Range(0f, 1f) * 5) / 5);
        }

        if (header.Female)
        {
            header.Head = GameManager.StaffHeadsFemale[UnityEngine.Random.Range(0, GameManager.StaffHeadsFemale.Length)];
        }
        else
        {
            header.Head = GameManager.StaffHeadsMale[UnityEngine.Random.Range(0, GameManager.StaffHeadsMale.Length)];
        }

        header.WageBase = 400 + (UnityEngine.Random.value * 100);
        // Adds the sum of levels times the number of abilities: levels 0.6 and 0.4 give 1.0 * 2 *
        // 100 = 200, scaled by HRStaffFactor, on top of the 400 to 500 base.
        header.WageBase += header.Abilities.Values.Sum() * header.Abilities.Keys.Count * 100 * TrainingFactor.HRStaffFactor;

        header.Energy = 1f;

        return header;
    }

    /// <summary>
    /// Matches case-insensitively, unlike the exact-name lookup in Randomize.
    /// </summary>
    public bool IsSeasons { get { return Abilities.Any(item => item.Key.Name.ToLower() == "seasons"); } }
    public string FullName { get { return string.Format("{0} {1}", this.Name, this.Surname); } }
    public float Wage { get { return this.WageBase; } }
}
