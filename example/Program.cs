/*
 * Runs a battle from the JSON scene file given as the only argument: it reads the file, creates
 * the battle scene, signs in, spawns each listed unit from its prefab and keeps it by name. It
 * then runs equal fixed-length frames, handing each due crowd-control entry to its target unit
 * before the frame and printing all units every few frames. At the end it prints the survivors and
 * the result, signs out, and returns 0, or 2 on wrong usage.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using UnityEngine;

/// <summary>
/// Runs a battle scene file as Unity would: manager objects, sign-in, units from their prefabs,
/// scripted crowd control, and frames of a fixed length.
/// </summary>
public static class Program
{
    private class SceneFile
    {
        /// <summary>
        /// Fields missing from the JSON keep these defaults, because the deserialiser starts from a
        /// new instance.
        /// </summary>
        public float seconds = 30f;
        public float printEvery = 2f;
        public List<SceneUnit> units = new List<SceneUnit>();
        public List<SceneCC> cc = new List<SceneCC>();
    }

    private class SceneUnit
    {
        public string name;
        public string prefab;
        public eTeamType team;
        public float x;
        public CardData card;
    }

    /// <summary>
    /// A crowd-control effect from a skill of a unit this code does not have.
    /// </summary>
    private class SceneCC
    {
        public float at;
        public string unit;
        public string sender;
        public CCData cc;
    }

    public static int Main(string[] args)
    {
        if (args.Length != 1)
        {
            Console.Error.WriteLine("usage: dotnet run --project example -- SCENE.json");
            return 2;
        }

        // IncludeFields is needed because the scene classes use public fields, not properties; the
        // converter reads enums such as the team by name.
        JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true, Converters = { new JsonStringEnumConverter() } };
        SceneFile scene = JsonSerializer.Deserialize<SceneFile>(File.ReadAllText(args[0]), options);

        BattleScene.Create();
        NORNEVOPlatformService.instance.GoogleLogin(() =>
            Console.WriteLine($"login: {NORNEVOPlatformService.LoginState}, user: {NORNEVOPlatformService.UserName}, device: {NORNEVOPlatformService.GetUniqueDeviceId()}"));

        Dictionary<string, CharCharacter> units = new Dictionary<string, CharCharacter>();
        foreach (SceneUnit u in scene.units)
        {
            // A repeated unit name replaces the earlier entry, so only the last unit with that
            // name is printed and can be named by the script.
            units[u.name] = BattleScene.Spawn(u.prefab, u.team, u.x, u.card);
            units[u.name].name = u.name;
        }

        // Sorting by time lets the loop below stop at the first entry that is not yet due.
        Queue<SceneCC> script = new Queue<SceneCC>(scene.cc.OrderBy(c => c.at));
        int frames = (int)Math.Round(scene.seconds / BattleScene.FrameTime);
        // Max keeps the modulo divisor at 1 or more when printEvery is under half a frame; for
        // example, 2 s at 0.05 s frames prints every 40th frame.
        int printFrames = Math.Max(1, (int)Math.Round(scene.printEvery / BattleScene.FrameTime));
        for (int frame = 1; frame <= frames; ++frame)
        {
            // Time.time advances only inside RunFrame, so an entry at 0 is applied before the
            // first frame runs.
            while (script.Count > 0 && script.Peek().at <= Time.time)
            {
                SceneCC entry = script.Dequeue();
                // A sender or unit name that is not in the scene throws KeyNotFoundException.
                entry.cc._sender = entry.sender != null ? units[entry.sender] : null;
                Console.WriteLine($"[{Time.time,5:F1}s] {entry.cc._type} on {entry.unit}" + (entry.sender != null ? " from " + entry.sender : ""));
                units[entry.unit]._ccSkill.AddCC(entry.cc);
            }

            EngineHost.RunFrame(BattleScene.FrameTime);
            if (frame % printFrames == 0)
                PrintUnits(units.Values);
        }

        Console.WriteLine("left: " + string.Join(", ", units.Values.Where(u => !u._isDeath).Select(u => $"{u.name} ({u._teamType})")));
        Console.WriteLine(MNBattle.instance._isGameEnd ? $"battle ended: {MNBattle.instance._winTeam} won" : "battle not ended");
        NORNEVOPlatformService.instance.GoogleLogout(() => Console.WriteLine("signed out"));
        return 0;
    }

    private static void PrintUnits(IEnumerable<CharCharacter> units)
    {
        Console.WriteLine($"--- {Time.time:F1}s");
        foreach (CharCharacter u in units)
            Console.WriteLine($"  {u.name,-12} {u._teamType,-6} {u._myState,-13} {u._myStats.hp,5}/{u._beforeHp,-5} x={u.transform.position.x,6:F2}");
    }
}
