// Plays the host: loads the plug-in, gives the stage a safe spot at (0, 0, 0), makes one dead master per
// argument TEAM:X,Y,Z (:unsafe after it: killed by an unsafe area) and enters PreEncounter.
#:project src/MithrixRespawn.csproj
using System;
using MithrixRespawn;
using RoR2;
using UnityEngine;

new GameObject().AddComponent<MithrixRespawnPlugin>();
TeleportHelper.safeSpot = new Vector3(0, 0, 0);
foreach (var arg in args)
{
    var parts = arg.Split(':');
    var spot = Array.ConvertAll(parts[1].Split(','), float.Parse);
    var body = new GameObject();
    body.AddComponent<CharacterBody>();
    body.AddComponent<EntityStateMachine>().mainStateType = "Main";
    new CharacterMaster { teamIndex = Enum.Parse<TeamIndex>(parts[0]), deathFootPosition = new Vector3(spot[0], spot[1], spot[2]), killedByUnsafeArea = arg.EndsWith(":unsafe"), bodyPrefab = body };
}
new EntityStates.Missions.BrotherEncounter.PreEncounter().OnEnter();
