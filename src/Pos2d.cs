/*
 * Grid coordinate value type with extra slots for an action purpose, a pathfinding score and a
 * danger value; FloodFindMoves stores the remaining movement budget in Score.
 */
using UnityEngine;

public enum PosPurpose
{
    MOVE,
    PASS,
    TACKLE,
    SHOOT,
    POSITION
}

[System.Serializable]
public struct Pos2d
{
    public PosPurpose Purpose;
    public int X;
    public int Z;
    public float Score;
    public int Danger;

    public Pos2d(int x, int z)
    {
        X = x;
        Z = z;
        Danger = 0;
        Score = 0;
        Purpose = PosPurpose.POSITION;
    }

    public Pos2d(int x, int z, PosPurpose purp)
    {
        X = x;
        Z = z;
        Danger = 0;
        Score = 0;
        Purpose = purp;
    }

    public Pos2d(int x, int z, PosPurpose purp, int score)
    {
        Score = score;
        X = x;
        Z = z;
        Danger = 0;
        Purpose = purp;
    }

    public Pos2d(int x, int z, PosPurpose purp, int score, int danger)
    {
        Danger = danger;
        Score = score;
        X = x;
        Z = z;
        Purpose = purp;
    }

    /// <summary>
    /// Equality uses X and Z only, so list Contains and replacement in FloodFindMoves match tiles
    /// whatever their Score.
    /// </summary>
    public override bool Equals(object obj)
    {
        Pos2d p = (Pos2d) obj;
        return X == p.X && Z == p.Z;
    }

    /// <summary>
    /// Distinct for every on-pitch tile: Z rows of 12, plus X.
    /// </summary>
    public override int GetHashCode()
    {
        return GameState.PITCH_LENGTH * Z + X;
    }
}
