/*
 * Team id, name and ordered roster; AddPlayer also links each player back to this team.
 */
using UnityEngine;
using System.Collections.Generic;

public class Team
{
    public int Id;
    public string Name;

    public List<Player> Players = new List<Player>();

    public Team()
    {
    }

    public void AddPlayer(Player p)
    {
        Players.Add(p);
        p.CurrentTeam = this;
    }
}
