/*
 * Loads the plug-in once in the static constructor and keeps what it printed, then checks what
 * entering PreEncounter prints for a set of dead and living masters. Output redirects the console
 * for one action and returns the captured text.
 */
#:package xunit.v3@3.2.2
#:project src/MithrixRespawn.csproj
using System;
using System.IO;
using System.Text.RegularExpressions;
using MithrixRespawn;
using RoR2;
using UnityEngine;
using Xunit;
using static RoR2.TeamIndex;

public class Tests
{
    static readonly string loadLog;

    static Tests() => loadLog = Output(() => new GameObject().AddComponent<MithrixRespawnPlugin>());

    static string Output(Action action)
    {
        var output = new StringWriter();
        Console.SetOut(output);
        action();
        // The dot does not match a newline, so only the rest of each line goes: "Respawned at (1,
        // 1, 1), facing yaw 90" becomes "Respawned at (1, 1, 1)", and the test does not depend on
        // the yaw.
        return Regex.Replace(output.ToString(), ", facing .*", "");
    }

    static string Enter() => Output(new EntityStates.Missions.BrotherEncounter.PreEncounter().OnEnter);

    static CharacterMaster Dead(TeamIndex team, float at, bool unsafeArea = false)
    {
        var body = new GameObject();
        body.AddComponent<CharacterBody>();
        body.AddComponent<EntityStateMachine>().mainStateType = "Main";
        return new CharacterMaster { teamIndex = team, deathFootPosition = new Vector3(at, at, at), killedByUnsafeArea = unsafeArea, bodyPrefab = body };
    }

    [Fact]
    public void Loads() => Assert.Equal("Adding Hook\nMithrix respawn -- loaded\n", loadLog);

    [Fact]
    public void RevivesDeadPlayersOnlyThenBeginsTheEncounter()
    {
        // With no prefab, Respawn throws, and the expected text shows the plug-in logging the
        // failure and carrying on with the next master.
        Dead(Player, 9).bodyPrefab = null;
        var player = Dead(Player, 1);
        Dead(Player, 2, true);
        Dead(Monster, 3);
        Dead(Player, 4).bodyInstanceObject = new GameObject();
        Assert.Equal("Failed to rez\nObject reference not set to an instance of an object.\nRespawned at (1, 1, 1)\nImmune for 3 s\n"
            + "Effect at (1, 1, 1)\nRespawned at (2, 2, 2)\nImmune for 3 s\nEffect at (2, 2, 2)\nThe encounter begins\n", Enter());
        Assert.Equal("Main", player.bodyInstanceObject.GetComponent<EntityStateMachine>().initialStateType);
        TeleportHelper.safeSpot = new Vector3(0, 0, 0);
        Dead(Player, 2, true);
        Assert.Contains("Respawned at (0, 0, 0)\nImmune for 3 s\nEffect at (0, 0, 0)\n", Enter());
    }
}
