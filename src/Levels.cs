using System;

public enum LevelTypes
{
    normal,
    mountains
}

[Serializable]
public class Level
{
    public LevelTypes type;

    // A level starts by day.
    public bool isDay = true;

    public Level(LevelTypes type)
    {
        this.type = type;
    }
}

/// <summary>
/// The levels of a run, one of each type with normal first, and the count of patches inserted.
/// </summary>
[Serializable]
public class Levels
{
    public Level[] levels = { new Level(LevelTypes.normal), new Level(LevelTypes.mountains) };

    public int StagesFinished;

    public int eventroadsInserted;

    public Level getLevel()
    {
        return levels[StagesFinished];
    }

    public void Reset()
    {
        foreach (Level level in levels)
            level.isDay = true;
    }

    /// <summary>
    /// A small square wave over the patch count: +0.05 for three patches, -0.05 for the next three.
    /// </summary>
    public float doSquareWaveRight(int patches)
    {
        return (patches / 3) % 2 == 0 ? 0.05f : -0.05f;
    }
}
