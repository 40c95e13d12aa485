/*
 * Grid geometry for the pitch: neighbour lookup, occupancy maps, reachable-tile flooding, path
 * recovery, straight ball lines and target lists for each action. GetViableMoves floods out from a
 * player over empty tiles, spending Speed and storing the remaining budget in Pos2d.Score.
 * GetPathToMove turns that into a cost map, and BackFormPath walks it backwards from the
 * destination. Bresenham gives the tiles a ball crosses, which GameState checks against
 * GetPlayerCoveringPosition to find blockers. The helpers are static and only read GameState.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Eight compass directions; north is +Z and east is +X, as FacingToOffset shows.
/// </summary>
public enum Facing
{
    NORTH = 0,
    SOUTH = 1,
    EAST = 2,
    WEST = 3,
    NORTH_EAST = 4,
    NORTH_WEST = 5,
    SOUTH_EAST = 6,
    SOUTH_WEST = 7
}

public class PathfindingHelpers
{
    public PathfindingHelpers()
    {
    }

    /// <summary>
    /// Unit grid step for a facing; unknown values fall back to north (0, +1).
    /// </summary>
    public static Pos2d FacingToOffset(Facing facing)
    {
        switch (facing)
        {
            case Facing.NORTH:
                return new Pos2d(0, 1);
            case Facing.SOUTH:
                return new Pos2d(0, -1);
            case Facing.EAST:
                return new Pos2d(1, 0);
            case Facing.WEST:
                return new Pos2d(-1, 0);
            case Facing.NORTH_EAST:
                return new Pos2d(1, 1);
            case Facing.NORTH_WEST:
                return new Pos2d(-1, 1);
            case Facing.SOUTH_EAST:
                return new Pos2d(1, -1);
            case Facing.SOUTH_WEST:
                return new Pos2d(-1, -1);
            default:
                return new Pos2d(0, 1);
        }
    }

    /// <summary>
    /// Yaw in degrees clockwise from north, matching the offsets above: east is 90 and south-west
    /// is 225. Unknown values give 0.
    /// </summary>
    public static float FacingToDegrees(Facing facing)
    {
        switch (facing)
        {
            case Facing.NORTH:
                return 0;
            case Facing.SOUTH:
                return 180;
            case Facing.EAST:
                return 90;
            case Facing.WEST:
                return 270;
            case Facing.NORTH_EAST:
                return 45;
            case Facing.NORTH_WEST:
                return 315;
            case Facing.SOUTH_EAST:
                return 135;
            case Facing.SOUTH_WEST:
                return 225;
            default:
                return 0;
        }
    }



    public static bool CanFindGoal(Player p)
    {
        return false;
    }

    public static bool CanFindTackleTarget(Player p)
    {
        return false;
    }

    /// <summary>
    /// Neighbours on the pitch in AdjacencyX/Z order; edge tiles get fewer. Example: the corner
    /// (0,0) gets only (0,1), (1,1) and (1,0).
    /// </summary>
    public static List<Pos2d> GetAdjacentTiles(int x, int z)
    {
        List<Pos2d> res = new List<Pos2d>();
        for (int i = 0; i < GameState.AdjacencyX.Length; i++)
        {
            int dx = x + GameState.AdjacencyX[i];
            int dz = z + GameState.AdjacencyZ[i];
            if (dx >= 0 && dx < GameState.PITCH_LENGTH && dz >= 0 && dz < GameState.PITCH_WIDTH)
            {
                res.Add(new Pos2d(dx, dz));
            }
        }

        return res;
    }

    /// <summary>
    /// -1 marks an empty tile in every map built from this; other values are team ids.
    /// </summary>
    public static int[,] GetEmptyMap()
    {
        int[,] res = new int[GameState.PITCH_LENGTH, GameState.PITCH_WIDTH];
        for (int x = 0; x < GameState.PITCH_LENGTH; x++)
        {
            for (int z = 0; z < GameState.PITCH_WIDTH; z++)
            {
                res[x, z] = -1;
            }
        }

        return res;
    }

    /// <summary>
    /// Each player's tile holds its team's Id, so any occupied tile, including the mover's own,
    /// blocks FloodFindMoves.
    /// </summary>
    public static int[,] GetPlayerMap(GameState game)
    {
        int[,] res = GetEmptyMap();

        Team[] teams = new Team[] { game.HomeTeam, game.AwayTeam };

        foreach (Team team in teams)
        {
            foreach (Player p in team.Players)
            {
                res[p.PosX, p.PosZ] = team.Id;
            }
        }

        return res;
    }

    /// <summary>
    /// Marks every tile next to a player of any team other than teamId with that team's Id; a tile
    /// is marked only by being adjacent, not by being occupied.
    /// </summary>
    public static int[,] GetDangerMap(GameState game, int teamId)
    {
        int[,] res = GetEmptyMap();

        Team[] teams = new Team[] { game.HomeTeam, game.AwayTeam };

        foreach (Team team in teams)
        {
            if (team.Id != teamId)
            {
                foreach (Player p in team.Players)
                {
                    List<Pos2d> locations = GetAdjacentTiles(p.PosX, p.PosZ);
                    foreach (Pos2d pos in locations)
                    {
                        res[pos.X, pos.Z] = team.Id;
                    }
                }
            }
        }

        return res;
    }

    /// <summary>
    /// Returns each reachable tile once, with Score set to the largest movement budget left on
    /// arriving there.
    /// </summary>
    public static List<Pos2d> GetViableMoves(GameState game, int x, int z, int speed, int team)
    {
        List<Pos2d> res = new List<Pos2d>();

        int[,] playerMap = GetPlayerMap(game);

        FloodFindMoves(new Pos2d(x, z), speed, playerMap, res);

        return res;
    }

    /// <summary>
    /// Turns remaining budgets into cost so far (Speed minus Score), leaves unreachable tiles at 99
    /// and sets the start to 0, then traces back from the destination. The returned list starts
    /// with the player's own tile and ends with the destination.
    /// </summary>
    public static List<Pos2d> GetPathToMove(GameState game, Player player, Pos2d destination)
    {
        List<Pos2d> res = new List<Pos2d>();

        List<Pos2d> viableMoves = PathfindingHelpers.GetViableMoves(game,
                                                    player.PosX,
                                                    player.PosZ,
                                                    player.Speed,
                                                    player.CurrentTeam.Id);

        float[,] scoreMap = new float[GameState.PITCH_LENGTH, GameState.PITCH_WIDTH];

        for (int x = 0; x < GameState.PITCH_LENGTH; x++)
        {
            for (int z = 0; z < GameState.PITCH_WIDTH; z++)
            {
                scoreMap[x, z] = 99f;
            }
        }

        foreach (Pos2d pos in viableMoves)
        {
            scoreMap[pos.X, pos.Z] = player.Speed - pos.Score;
        }

        scoreMap[player.PosX, player.PosZ] = 0;

        BackFormPath(new Pos2d(player.PosX, player.PosZ), destination, scoreMap, res);

        return res;
    }

    /// <summary>
    /// Prepends target and recurses to its cheapest neighbour until start is in the list. Example
    /// with Speed 2 from (0,0) to (2,0): the costs are (2,0)=2, (1,0)=1 and (1,1)≈1.41, so the walk
    /// goes (2,0), (1,0), (0,0) and the path reads (0,0), (1,0), (2,0).
    /// </summary>
    public static void BackFormPath(Pos2d start, Pos2d target, float[,] scoreMap, List<Pos2d> path)
    {
        path.Insert(0, target);

        if (!path.Contains(start))
        {
            List<Pos2d> adjTiles = GetAdjacentTiles(target.X, target.Z);

            Pos2d pos = new Pos2d(target.X, target.Z);
            pos.Score = scoreMap[target.X, target.Z];

            foreach (Pos2d loc in adjTiles)
            {
                float score = scoreMap[loc.X, loc.Z];
                // The strict comparison keeps the earlier neighbour on a tie.
                if (score < pos.Score)
                {
                    pos = new Pos2d(loc.X, loc.Z);
                    pos.Score = score;
                }
            }
            BackFormPath(start, pos, scoreMap, path);
        }
    }

    /// <summary>
    /// Depth-first spread over empty tiles: each step spends 1 straight or about 1.414 diagonally,
    /// and every route is followed until the budget runs out. Example from speed 2: (1,0) is kept
    /// with 1 left, (1,1) with about 0.59, and (2,0) with 0 by way of (1,0).
    /// </summary>
    public static void FloodFindMoves(Pos2d start, float speed, int[,] map, List<Pos2d> moves)
    {
        List<Pos2d> adjTiles = GetAdjacentTiles(start.X, start.Z);

        foreach (Pos2d pos in adjTiles)
        {
            if (map[pos.X, pos.Z] == -1)
            {
                float dist = PathfindingHelpers.Distance(pos, start);
                if (speed >= dist)
                {
                    Pos2d posScored = new Pos2d(pos.X, pos.Z);
                    posScored.Score = speed - dist;

                    // Equals compares position only, so this finds an earlier visit to the same
                    // tile and keeps whichever visit left more budget.
                    for (int i = 0; i < moves.Count; i++)
                    {
                        Pos2d m = moves[i];
                        if (m.Equals(posScored))
                        {
                            if (m.Score < posScored.Score)
                            {
                                moves[i] = posScored;
                            }
                        }
                    }

                    if (!moves.Contains(posScored))
                    {
                        moves.Add(posScored);
                    }

                    // A branch ends once no empty neighbour fits in the remaining budget.
                    FloodFindMoves(posScored, speed - dist, map, moves);
                }
            }
        }
    }

    /// <summary>
    /// Grid step length: 1 for an orthogonal neighbour, √2 ≈ 1.414 for a diagonal, and Euclidean
    /// otherwise, e.g. (0,0) to (3,4) is 5. Callers use &lt; 2 to mean the same tile or one of its
    /// eight neighbours.
    /// </summary>
    public static float Distance(Pos2d a, Pos2d b)
    {
        float x = System.Math.Abs(a.X - b.X);
        float z = System.Math.Abs(a.Z - b.Z);
        if ((x + z) == 1) return 1;
        return Mathf.Sqrt(x * x + z * z);
    }

    /// <summary>
    /// Cells strictly between start and end that a ball travelling in a straight line crosses.
    /// </summary>
    public static List<Pos2d> GetBallPath(Pos2d start, Pos2d end)
    {
        List<Pos2d> path = new List<Pos2d>();
        Bresenham(start, end, ref path);
        return path;
    }

    /// <summary>
    /// Two tiles just beyond an end of the pitch at Z 3 and 4: X 12 for the home team and X -1 for
    /// the away team, both off the pitch.
    /// </summary>
    public static List<Pos2d> GetShootTargets(GameState game, Player p)
    {
        List<Pos2d> ret = new List<Pos2d>();

        if (p.CurrentTeam == game.HomeTeam)
        {
            ret.Add(new Pos2d(GameState.PITCH_LENGTH, 3));
            ret.Add(new Pos2d(GameState.PITCH_LENGTH, 4));
        } 
        else
        {
            ret.Add(new Pos2d(-1, 3));
            ret.Add(new Pos2d(-1, 4));
        }

        return ret;
    }

    public static bool CanTackleFromHere(GameState game, Player p)
    {
        List<Pos2d> targets = GetTackleTargets(game, p);

        return targets.Count > 0;
    }

    /// <summary>
    /// Opponents within one tile (Distance &lt; 2) who currently hold the ball.
    /// </summary>
    public static List<Pos2d> GetTackleTargets(GameState game, Player p)
    {
        List<Pos2d> ret = new List<Pos2d>();
        Team otherTeam;
        if (p.CurrentTeam == game.HomeTeam)
        {
            otherTeam = game.AwayTeam;
        }
        else
        {
            otherTeam = game.HomeTeam;
        }

        foreach (Player opp in otherTeam.Players)
        {
            if (Distance(new Pos2d(p.PosX, p.PosZ), new Pos2d(opp.PosX, opp.PosZ)) < 2)
            {
                if (game.PlayerInPosession == opp)
                {
                    ret.Add(new Pos2d(opp.PosX, opp.PosZ));
                }
            }
        }

        return ret;
    }

    /// <summary>
    /// Every teammate's tile except p's own, whatever the distance.
    /// </summary>
    public static List<Pos2d> GetPassTargets(GameState game, Player p)
    {
        List<Pos2d> ret = new List<Pos2d>();

        Team team = p.CurrentTeam;

        foreach (Player fren in team.Players)
        {
            if (fren != p)
            {
                ret.Add(new Pos2d(fren.PosX, fren.PosZ));
            }
        }

        return ret;
    }

    /// <summary>
    /// Integer line trace: each iteration steps one cell along the longer axis and adds a sidestep
    /// when the accumulated error reaches it. Example (0,0) to (3,1): the cells are (0,0), (1,0),
    /// (2,1), (3,1), then both ends are dropped, leaving (1,0) and (2,1).
    /// </summary>
    public static void Bresenham(Pos2d p1, Pos2d p2, ref List<Pos2d> line)
    {
        int x0 = p1.X;
        int y0 = p1.Z;
        int x1 = p2.X;
        int y1 = p2.Z;

        int dx = x1 - x0;
        int dy = y1 - y0;

        int dx1 = 0;
        int dy1 = 0;
        int px = 0;
        int py = 0;

        if (dx < 0) dx1 = -1; else if (dx > 0) dx1 = 1;
        if (dy < 0) dy1 = -1; else if (dy > 0) dy1 = 1;
        if (dx < 0) px = -1; else if (dx > 0) px = 1;

        int longest = System.Math.Abs(dx);
        int shortest = System.Math.Abs(dy);

        // Ties and steeper lines walk along Z instead, so an exact diagonal steps along both axes
        // every time.
        if (!(longest > shortest))
        {
            longest = System.Math.Abs(dy);
            shortest = System.Math.Abs(dx);
            if (dy < 0) py = -1; else if (dy > 0) py = 1;
            px = 0;
        }

        // Starting the error at half the long side centres the sidesteps along the line.
        int numerator = longest >> 1;
        for (int i = 0; i <= longest; i++)
        {
            line.Add(new Pos2d(x0, y0));
            numerator += shortest;
            if (!(numerator < longest))
            {
                numerator -= longest;
                x0 += dx1;
                y0 += dy1;
            }
            else
            {
                x0 += px;
                y0 += py;
            }
        }

        // Drops both endpoints; this needs at least two cells, so p1 and p2 must differ.
        line.RemoveAt(line.Count - 1);
        line.RemoveAt(0);
    }

    /// <summary>
    /// Alternative trace that clears line first, starts from p1 and removes both endpoints by
    /// position at the end.
    /// </summary>
    public static void OldBresenham(Pos2d p1, Pos2d p2, ref List<Pos2d> line)
    {
        int dx = p2.X - p1.X;
        int dy = p2.Z - p1.Z;

        int s = 0;

        if (dy > dx)
        {
            Swap(ref dx, ref dy);
            s = 1;
        }

        int j = System.Math.Abs(dy);
        int k = -System.Math.Abs(dx);

        double d = 2 * j + k;

        int a = p1.X;
        int b = p1.Z;
        line.Clear();
        line.Add(new Pos2d(a, b));

        int ky = 1;
        int kx = 1;

        if (p1.X > p2.X)
            kx = -1;
        if (p1.Z > p2.Z)
            ky = -1;

        for (int i = 0; i < dx; i++)
        {
            if (d >= 0)
            {
                d = 2 * (j + k) + d;
                b += ky;
                a += kx;
            }
            else
            {
                if (s == 1)
                    b += ky;
                else
                    a += kx;
                d = 2 * j + d;
            }

            line.Add(new Pos2d(a, b));
        }

        line.Remove(p2);
        line.Remove(p1);
    }

    public static void Swap(ref int x, ref int y)
    {
        int temp = x;
        x = y;
        y = temp;
    }

    /// <summary>
    /// Exact-tile lookup, searching the home team first; returns null when the tile is empty.
    /// </summary>
    public static Player GetPlayerAtPosition(GameState state, Pos2d pos)
    {
        foreach (Player p in state.HomeTeam.Players)
        {
            if (p.PosX == pos.X && p.PosZ == pos.Z)
                return p;
        }

        foreach (Player p in state.AwayTeam.Players)
        {
            if (p.PosX == pos.X && p.PosZ == pos.Z)
                return p;
        }

        return null;
    }

    /// <summary>
    /// First player, searching the home team before the away team, who stands on pos or one of its
    /// eight neighbours; only one player is returned even when several cover the tile.
    /// </summary>
    public static Player GetPlayerCoveringPosition(GameState state, Pos2d pos)
    {
        foreach (Player p in state.HomeTeam.Players)
        {
            if (Distance(new Pos2d(p.PosX, p.PosZ), new Pos2d(pos.X, pos.Z)) < 2)
            {
                return p;
            }
        }

        foreach (Player p in state.AwayTeam.Players)
        {
            if (Distance(new Pos2d(p.PosX, p.PosZ), new Pos2d(pos.X, pos.Z)) < 2)
            {
                return p;
            }
        }

        return null;
    }
}
