/*
 * A singleton that picks random colours and names for new workers from its public arrays.
 */
using UnityEngine;

/// <summary>
/// Random colours and names for new workers.
/// </summary>
public class Randomizer : UnitySingleton<Randomizer>
{
    public string[] MaleNames = { "Jan", "Tom", "Piotr", "Lukas", "Max", "Oskar" };
    public string[] FemaleNames = { "Anna", "Eva", "Marta", "Lena", "Zofia", "Ida" };
    public string[] Surnames = { "Nowak", "Becker", "Kowal", "Schmidt", "Wagner", "Lis" };

    public Color[] GetRandomColors(int numberOfColors)
    {
        var colors = new Color[numberOfColors];
        for (int i = 0; i < numberOfColors; i++)
        {
            // Each channel falls in [0, 1], and the three-argument Color sets alpha to 1.
            colors[i] = new Color(Random.value, Random.value, Random.value);
        }
        return colors;
    }

    public string GetRandomName(bool female)
    {
        var names = female ? FemaleNames : MaleNames;
        // The int overload of Random.Range excludes its upper bound, so six names give indices 0
        // to 5. An empty array would index out of range.
        return names[Random.Range(0, names.Length)];
    }

    /// <summary>
    /// Surnames are shared by both sexes.
    /// </summary>
    public string GetRandomSurname(bool female)
    {
        return Surnames[Random.Range(0, Surnames.Length)];
    }
}
