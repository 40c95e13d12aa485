/*
 * Fills GameState with a fixed match setup: two named teams of three players each, with their
 * skill ratings and ids drawn from GetPlayerId in creation order. It also sets the opening ball
 * holder and each player's starting tile and facing.
 */
using System.Xml.Serialization;
using UnityEngine;

public class DataLoader
{
    public static void Load()
    {
        GameState GLOBALS = GameState.Instance;
        Team HomeTeam = new Team();
        HomeTeam.Id = 0;
        HomeTeam.Name = "Imaginary Moodrid";
        GLOBALS.HomeTeam = HomeTeam;
        Team AwayTeam = new Team();
        AwayTeam.Id = 1;
        AwayTeam.Name = "Sparta Mooscow";
        GLOBALS.AwayTeam = AwayTeam;
        Player Franco = new Player();
        Franco.Id = GLOBALS.GetPlayerId();
        Franco.Name = "Franco";
        // Ratings here run from 1 to 5; UIBehaviour.SetStat colours 1 and 2 as bad, 3 and 4 as ok,
        // and 5 as good.
        Franco.Control = 4;
        Franco.Dribbling = 1;
        Franco.Interception = 4;
        Franco.Tackling = 5;
        Franco.Shooting = 1;
        Franco.Passing = 2;
        Franco.Speed = 1;
        Player Roberto = new Player();
        Roberto.Id = GLOBALS.GetPlayerId();
        Roberto.Name = "Roberto";
        Roberto.Control = 4;
        Roberto.Dribbling = 3;
        Roberto.Interception = 2;
        Roberto.Tackling = 2;
        Roberto.Shooting = 4;
        Roberto.Passing = 5;
        Roberto.Speed = 2;
        Player Diego = new Player();
        Diego.Id = GLOBALS.GetPlayerId();
        Diego.Name = "Diego";
        Diego.Control = 4;
        Diego.Dribbling = 5;
        Diego.Interception = 1;
        Diego.Tackling = 1;
        Diego.Shooting = 5;
        Diego.Passing = 4;
        Diego.Speed = 3;

        Player Paolo = new Player();
        Paolo.Id = GLOBALS.GetPlayerId();
        Paolo.Name = "Paolo";
        Paolo.Control = 3;
        Paolo.Dribbling = 3;
        Paolo.Interception = 4;
        Paolo.Tackling = 4;
        Paolo.Shooting = 2;
        Paolo.Passing = 3;
        Paolo.Speed = 2;
        Player Lothar = new Player();
        Lothar.Id = GLOBALS.GetPlayerId();
        Lothar.Name = "Lothar";
        Lothar.Control = 5;
        Lothar.Dribbling = 3;
        Lothar.Interception = 4;
        Lothar.Tackling = 3;
        Lothar.Shooting = 3;
        Lothar.Passing = 3;
        Lothar.Speed = 3;
        Player Johan = new Player();
        Johan.Id = GLOBALS.GetPlayerId();
        Johan.Name = "Johan";
        Johan.Control = 4;
        Johan.Dribbling = 4;
        Johan.Interception = 2;
        Johan.Tackling = 2;
        Johan.Shooting = 4;
        Johan.Passing = 5;
        Johan.Speed = 2;
        AwayTeam.AddPlayer(Paolo);
        AwayTeam.AddPlayer(Lothar);
        AwayTeam.AddPlayer(Johan);

        HomeTeam.AddPlayer(Franco);
        HomeTeam.AddPlayer(Roberto);
        HomeTeam.AddPlayer(Diego);

        // Diego starts with the ball, and GameController.ReDeploy gives it to Diego or Lothar
        // again after each goal.
        GLOBALS.SetBallToPlayer(Diego);

        // These tiles and facings are repeated in GameController.ReDeploy, which finds each player
        // by Name; a player whose Name matches none there keeps its last tile after a goal.
        Diego.PosX = 4;
        Diego.PosZ = 2;
        // Home players face EAST at x 1 to 4 and away players face WEST at x 7 to 10, so the sides
        // face each other across the pitch.
        Diego.CurrentFacing = Facing.EAST;

        Roberto.PosX = 4;
        Roberto.PosZ = 5;
        Roberto.CurrentFacing = Facing.EAST;

        Franco.PosX = 1;
        Franco.PosZ = 4;
        Franco.CurrentFacing = Facing.EAST;

        Johan.PosX = 7;
        Johan.PosZ = 2;
        Johan.CurrentFacing = Facing.WEST;

        Lothar.PosX = 7;
        Lothar.PosZ = 5;
        Lothar.CurrentFacing = Facing.WEST;

        Paolo.PosX = 10;
        Paolo.PosZ = 3;
        Paolo.CurrentFacing = Facing.WEST;
    }
}
