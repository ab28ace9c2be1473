using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A race's stage of development: the age, and the line chosen within it. Each epoch has its own
/// buildings.
/// </summary>
internal sealed class Epoch
{
    /// <summary>
    /// The names of the lines of each age; the first age has one line.
    /// </summary>
    private static readonly string[][] names =
    {
        new[] { "Ancient" },
        new[] { "Bronze", "Iron" }
    };

    public readonly Race Race;
    public readonly int Age;
    public readonly int Line;

    public Epoch(Race race, int age, int line)
    {
        Race = race;
        Age = age;
        Line = line;
    }

    /// <summary>
    /// Resources folder of this epoch's building prefabs, e.g. "Human/Ancient".
    /// </summary>
    public string Path => $"{Race}/{names[Age - 1][Line - 1]}";

    /// <summary>
    /// Every line of the next age, none after the last age.
    /// </summary>
    public static IEnumerable<Epoch> GetNextEpoches(Epoch epoch)
    {
        if (epoch.Age == names.Length)
            return Enumerable.Empty<Epoch>();
        return Enumerable.Range(1, names[epoch.Age].Length).Select(line => new Epoch(epoch.Race, epoch.Age + 1, line));
    }
}
