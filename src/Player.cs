/*
 * Plain data for one player: ratings read by the success and movement calculations, tile position,
 * facing, and the per-turn flags that GameState resets in EndTurn.
 */
using UnityEngine;

public class Player
{
    public int Id;
    public string Name;
    public int Speed;
    public int Shooting;
    public int Dribbling;
    public int Control;
    public int Passing;
    public int Tackling;
    public int Interception;
    public int PosX;
    public int PosZ;
    public Team CurrentTeam = null;
    public Facing CurrentFacing = Facing.NORTH;
    public bool HasMoved = false;
    public bool HasActed = false;
    public bool IsMoving = false;
    public bool IsActing = false;

    public Player()
    {
    }

    public void ResetTurn()
    {
        HasMoved = false;
    }
}
