using System.Collections.Generic;
using System.Linq;
using Xunit;

/// <summary>The rules that the jobs rest on, through GameState and PathfindingHelpers.</summary>
public class RulesTests
{
    readonly GameState state = Fresh.Teams();

    Player Named(string name)
    {
        return state.HomeTeam.Players.Concat(state.AwayTeam.Players).Single(p => p.Name == name);
    }

    static (int, int)[] Tiles(IEnumerable<Pos2d> positions)
    {
        return positions.Select(p => (p.X, p.Z)).OrderBy(t => t).ToArray();
    }

    void Choose(string name, PlayerStates action)
    {
        Player player = Named(name);
        state.CurrentTeam = player.CurrentTeam;
        state.CurrentPlayerIndex = player.CurrentTeam.Players.IndexOf(player);
        state.CurrentPlayerState = action;
    }

    [Fact]
    public void ReachableTiles_CostDiagonalsMore_AndLeaveOutOccupiedAndOffPitchTiles()
    {
        // Franco, speed 1 at (1, 4): a diagonal step costs 1.4142, more than he has.
        Assert.Equal(new[] { (0, 4), (1, 3), (1, 5), (2, 4) }, Tiles(PathfindingHelpers.GetViableMoves(state, 1, 4, 1, 0)));

        // In the corner only two neighbours lie on the pitch.
        Assert.Equal(new[] { (0, 1), (1, 0) }, Tiles(PathfindingHelpers.GetViableMoves(state, 0, 0, 1, 0)));

        // Diego, speed 3 at (4, 2): Johan's tile (7, 2) is blocked and so is the way past it.
        List<Pos2d> moves = PathfindingHelpers.GetViableMoves(state, 4, 2, 3, 0);
        Assert.Contains(new Pos2d(6, 2), moves);
        Assert.DoesNotContain(new Pos2d(7, 2), moves);
        Assert.DoesNotContain(new Pos2d(8, 2), moves);
        Assert.Equal(3 - 2.4142f, moves.Single(m => m.X == 6 && m.Z == 3).Score, 4);
    }

    [Fact]
    public void GetPathToMove_RunsFromTheUnitsTileToTheChosenTileAlongTheCheapestSteps()
    {
        List<Pos2d> path = PathfindingHelpers.GetPathToMove(state, Named("Diego"), new Pos2d(6, 3));

        Assert.Equal(new[] { (4, 2), (5, 2), (6, 3) }, path.Select(p => (p.X, p.Z)));
    }

    [Fact]
    public void GetBallPath_LeavesOutBothEnds()
    {
        Assert.Equal(new[] { (2, 4), (3, 4) }, PathfindingHelpers.GetBallPath(new Pos2d(1, 4), new Pos2d(4, 4)).Select(p => (p.X, p.Z)));
        Assert.Empty(PathfindingHelpers.GetBallPath(new Pos2d(4, 2), new Pos2d(5, 3)));
    }

    [Fact]
    public void GetSuccess_OfAPass_IsFullWhenOpen_AndMultipliesPerBlockerWithin10To100()
    {
        Choose("Diego", PlayerStates.PASS);
        Assert.Equal(100, state.GetSuccess(PathfindingHelpers.GetBallPath(new Pos2d(4, 2), new Pos2d(4, 5))));

        // Johan (interception 2) and Paolo (4) cover the lane: 0.6 * 0.5; the first is the blocker.
        Assert.Equal(30, state.GetSuccess(PathfindingHelpers.GetBallPath(new Pos2d(4, 2), new Pos2d(10, 2))));
        Assert.Same(Named("Johan"), state.BlockingPlayer);

        // Franco (passing 2) past all three: 0.5 * 0.4 * 0.4 = 0.08, held at 10.
        Choose("Franco", PlayerStates.PASS);
        Assert.Equal(10, state.GetSuccess(new List<Pos2d> { new Pos2d(7, 2), new Pos2d(7, 5), new Pos2d(10, 3) }));
    }

    [Fact]
    public void GetSuccess_OfAShot_AddsDistanceBonuses_CappedAt100()
    {
        Player diego = Named("Diego");
        Choose("Diego", PlayerStates.SHOOT);
        diego.PosX = 9;
        diego.PosZ = 3;
        // Paolo at (10, 3) blocks: 0.3 + 5% * (5 - 4) = 35, and the last path tile is 2 away: +5 +10.
        Assert.Equal(50, state.GetSuccess(PathfindingHelpers.GetBallPath(new Pos2d(9, 3), new Pos2d(12, 3))));

        diego.PosX = 10;
        diego.PosZ = 4;
        // Open, and the last path tile is next to him: 100 + 55, capped.
        Assert.Equal(100, state.GetSuccess(PathfindingHelpers.GetBallPath(new Pos2d(10, 4), new Pos2d(12, 4))));
    }

    [Fact]
    public void GetSuccess_OfATackle_IsTacklingAgainstControlFrom60_AndOfNoAction1()
    {
        Choose("Johan", PlayerStates.TACKLE);
        // Johan's tackling 2 against Diego's control 4.
        Assert.Equal(50, state.GetSuccess(new List<Pos2d>()));

        Choose("Johan", PlayerStates.NONE);
        Assert.Equal(1, state.GetSuccess(new List<Pos2d>()));
    }

    [Fact]
    public void IsTurnOver_OnlyOnceEveryPlayerOfTheSideHasMovedOrActed()
    {
        state.CurrentTeam = state.HomeTeam;
        Named("Franco").HasActed = true;
        Assert.False(state.IsTurnOver());

        Named("Roberto").HasMoved = true;
        Named("Diego").HasMoved = true;
        Assert.True(state.IsTurnOver());
    }

    [Fact]
    public void GetTackleTargets_NameOnlyTheOpposingBallCarrierWithinReach()
    {
        Player johan = Named("Johan");
        johan.PosX = 5;
        johan.PosZ = 3;
        Assert.Equal(new[] { (4, 2) }, Tiles(PathfindingHelpers.GetTackleTargets(state, johan)));

        johan.PosX = 6;
        johan.PosZ = 2;
        Assert.Empty(PathfindingHelpers.GetTackleTargets(state, johan));

        // Next to Diego, but Diego is a team-mate.
        Player roberto = Named("Roberto");
        roberto.PosZ = 3;
        Assert.Empty(PathfindingHelpers.GetTackleTargets(state, roberto));

        // Next to Diego, who no longer holds the ball.
        johan.PosX = 5;
        johan.PosZ = 3;
        state.SetBallToPlayer(Named("Franco"));
        Assert.Empty(PathfindingHelpers.GetTackleTargets(state, johan));
    }
}
