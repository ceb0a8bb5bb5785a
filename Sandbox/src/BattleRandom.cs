using System;

/// <summary>
/// The random numbers of one business day, kept apart from UnityEngine.Random so that a day's
/// draws can be replayed from its seed. The state lives in public fields, so a saved day resumes
/// the same sequence.
/// </summary>
[Serializable]
public class BattleRandom
{
    public int seed;
    public uint state;

    public BattleRandom()
    {
        ResetRandomSeed();
    }

    /// <summary>
    /// Starts a new sequence. The seed is drawn from UnityEngine.Random, so a day seeded by its
    /// date gets the same sequence each time it is generated.
    /// </summary>
    public void ResetRandomSeed()
    {
        seed = UnityEngine.Random.Range(0, int.MaxValue);
        state = (uint)seed;
    }

    /// <summary>
    /// Both bounds are inclusive: RandomInt(0, 5) returns 0 to 5.
    /// </summary>
    public int RandomInt(int min, int max)
    {
        if (max <= min)
        {
            return min;
        }
        // Linear congruential step; the high bits are the better distributed ones.
        state = state * 1664525u + 1013904223u;
        uint range = (uint)(max - min + 1);
        return min + (int)((state >> 8) % range);
    }
}
