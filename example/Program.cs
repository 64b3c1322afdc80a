/*
 * Main chooses one of three paths from the first argument: "reveal" hands off to Helpers, "sample"
 * builds the small character-and-cutscene scene, and anything else builds the game's scenes and
 * starts the debugger updater. Either builder returns a status closure that reads the objects its
 * scene callbacks captured. Each input line then releases all keys, holds the named ones, runs
 * that many seconds of frames through Run, releases again, and prints the status plus any log
 * entries added since the previous line. At the end of input the debugger services are stopped.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Behave.Asset.KnightGame.Character;
using Behave.Debugger;
using JaltaVan;
using UnityEngine;

/// <summary>
/// The engine host's part and no more: builds the scenes in code, sets the scripts' serialized
/// fields as scene loading would, runs frames in real time and feeds them the keyboard read from
/// standard input, one line at a time: the keys held and for how many seconds ("S 1.5", "Space",
/// "- 2" for none). The "reveal FILE" argument hands over to <see cref="Helpers"/>.
/// </summary>
static class Program
{
    /// <summary>
    /// Fixed step per frame; Run turns a duration into frames by rounding seconds over this, so 1.5
    /// s gives 90 frames.
    /// </summary>
    const float kFrame = 1f / 60;
    /// <summary>
    /// Duration used when a line ends without a number: 0.1 s rounds to 6 frames.
    /// </summary>
    const float kTap = 0.1f;

    /// <summary>
    /// How many EngineHost.Log entries have already been printed, so each input line prints only
    /// the entries it added.
    /// </summary>
    static int s_Logged;

    static int Main(string[] args)
    {
        // With no file after "reveal", Helpers.Run gets an empty string.
        if (args.Length > 0 && args[0] == "reveal") return Helpers.Run(args.Length > 1 ? args[1] : string.Empty);
        bool sample = args.Length > 0 && args[0] == "sample";
        Func<string> status = sample ? BuildSample() : BuildGame();
        var clock = Stopwatch.StartNew();
        string line;
        while ((line = Console.In.ReadLine()) != null)
        {
            // Spaces, tabs and '+' all separate words, so "S+Space 1.5" holds two keys for 1.5 s.
            string[] words = line.Split(new[] { ' ', '\t', '+' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            float seconds;
            // A trailing number is the duration, not a key: "- 2" takes 2 as seconds and leaves
            // "-", which holds nothing, while "Space" alone falls back to kTap.
            bool timed = float.TryParse(words.Last(), NumberStyles.Float, CultureInfo.InvariantCulture, out seconds);
            EngineHost.ReleaseAll();
            foreach (string word in timed ? words.Take(words.Length - 1) : words)
            {
                KeyCode key;
                // Key names match KeyCode case-insensitively, so "space" holds Space; an unknown
                // word is reported and the rest of the line still runs.
                if (word != "-" && Enum.TryParse(word, true, out key)) EngineHost.Hold(key);
                else if (word != "-") Console.WriteLine("Unknown key: " + word);
            }
            Run(timed ? seconds : kTap, clock);
            // Released after the run as well, so no key stays held while the next line is awaited.
            EngineHost.ReleaseAll();
            Console.WriteLine(status());
            // The new entries are copied with ToList before s_Logged moves to the current count.
            foreach (string logged in EngineHost.Log.Skip(s_Logged).ToList()) Console.WriteLine("  log: " + logged);
            s_Logged = EngineHost.Log.Count;
        }
        // Only BuildGame starts DebugUpdater, so only the game mode stops it; the debugging
        // service is stopped in both modes.
        if (!sample) DebugUpdater.Stop();
        Debugging.StopService();
        return 0;
    }

    /// <summary>
    /// Steps frames at 60 a second of real time; what the scripts log is shown after the line.
    /// </summary>
    static void Run(float seconds, Stopwatch clock)
    {
        // Standard output is muted while frames run, so the console shows only the status and log
        // lines printed after the run; it is restored once the frames are done.
        TextWriter console = Console.Out;
        Console.SetOut(TextWriter.Null);
        // The frame count is seconds over kFrame, rounded: 0.1 s gives 6 frames, and anything
        // under half a frame gives none.
        for (int i = 0; i < Math.Round(seconds / kFrame); i++)
        {
            EngineHost.Step(kFrame);
            // Milliseconds by which Time.time after this step is ahead of wall-clock time since
            // start; at 2.0 s of Time.time and 1985 ms elapsed it sleeps 15 ms, and when behind it
            // does not sleep, so frames run back to back to catch up.
            int wait = (int)(Time.time * 1000 - clock.ElapsedMilliseconds);
            if (wait > 0) Thread.Sleep(wait);
        }
        Console.SetOut(console);
    }

    static Func<string> BuildGame()
    {
        // The broadcast group is set to loopback only when the variable is unset, so a value
        // already in the environment is kept.
        if (Environment.GetEnvironmentVariable("BEHAVE_BROADCAST_GROUP") == null)
        {
            Environment.SetEnvironmentVariable("BEHAVE_BROADCAST_GROUP", "127.0.0.1");
        }
        // Filled by the Main scene callback when it runs and read later by the status closure;
        // they stay null until then.
        LevelLogic level = null;
        GameObject player = null;
        TextMesh narration = null;
        EngineHost.RegisterScene("Main", () =>
        {
            level = new GameObject("LevelLogic").AddComponent<LevelLogic>();

            player = Scenes.Player(level, -2.8f);

            var narrator = Scenes.Place("Narrator", "Untagged", 0, 3);
            narration = narrator.AddComponent<TextMesh>();
            narrator.AddComponent<Renderer>();
            var controller = narrator.AddComponent<NarratorTextDisplayController>();
            // Scenes.Set writes the field by reflection, public or not, as scene loading would for
            // a serialized field.
            Scenes.Set(narrator.GetComponent<NarratorTextDisplay>(), "letterDelayInSeconds", 0.04f);
            string map = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "DialogueMap.txt"));
            // The id sequence is every line of DialogueMap.txt that starts with '[' and ends with
            // ']'.
            Scenes.Set(controller, "textDisplayIdSequence", map.Split('\n').Where(l => l.StartsWith("[") && l.EndsWith("]")).ToArray());
            Scenes.Set(narrator.AddComponent<IntroDialogue>(), "narrator", controller);
        });
        // Registers 13 map scenes, LevelFloorBG0 to LevelFloorBG12; the odd ones (1, 3, … 11, six
        // in all) get an enemy and an ally, and only LevelFloorBG12 gets the ending sequence.
        for (int i = 0; i < 13; i++)
        {
            // Declared inside the loop so each scene callback captures its own name, last and
            // guarded rather than values shared across iterations.
            string name = "LevelFloorBG" + i;
            bool last = i == 12, guarded = i % 2 == 1;
            EngineHost.RegisterScene(name, () =>
            {
                var root = Scenes.Map(name);
                if (guarded)
                {
                    var enemy = Scenes.Place("EnemyFodder", "Enemy", 2.5f, -1.5f, root.transform);
                    Scenes.Box(enemy, 0.8f, 0.8f, true);
                    enemy.AddComponent<EnemyFodder>();
                    var friend = Scenes.Place("DubiousFriend", "Ally", -2.5f, 1.5f, root.transform);
                    Scenes.Box(friend, 0.8f, 0.8f, true);
                    friend.AddComponent<SpriteRenderer>().sortingOrder = 3;
                    friend.AddComponent<DubiousFriend>();
                }
                if (last)
                {
                    var ending = Scenes.Place("Ending", "Untagged", 0, 0, root.transform);
                    var sequence = ending.AddComponent<USSequencer>();
                    sequence.Duration = 3;
                    // The ending controller's chained sequence is the 3-second sequencer made just
                    // above.
                    Scenes.Set(ending.AddComponent<PlayerEndingSequenceController>(), "chainedSequenceStart", sequence);
                }
            });
        }
        Application.LoadLevelAdditive(0);
        EngineHost.Step(kFrame);
        DebugUpdater.Start();
        // Destroyed Unity objects compare false, so the status shows "gone" and "-" once the
        // player is destroyed, and the sword counts as shown only while a SwordBehavior is found
        // under the player.
        return () => string.Format(CultureInfo.InvariantCulture, "t={0:F2}s level={1} player={2} {3} sword={4} narrator=\"{5}\"",
            Time.time, level.CurrentLevel, player ? player.transform.position.ToString() : "gone",
            player ? player.GetComponent<PlayerAnimations>().CurrentAnimationState.ToString() : "-",
            player && player.transform.GetComponentInChildren<SwordBehavior>() != null ? "shown" : "hidden",
            narration.text.Replace("\n", " / "));
    }

    /// <summary>
    /// Builds a character with a light, heavily damped Rigidbody, a separate sprite, and a 2-second
    /// cutscene whose colour event sets newColor red on that sprite from 0.05 s for 0.2 s, driven
    /// by an AutoPlaySequence with a 0.2 s delay, plus ambient light and help GUI objects.
    /// </summary>
    static Func<string> BuildSample()
    {
        Rigidbody body = null;
        USSequencer cutscene = null;
        SpriteRenderer sprite = null;
        // Lets the help text reach the output with the first status line only.
        bool helpShown = false;
        EngineHost.Build(() =>
        {
            var character = new GameObject("Character");
            body = character.AddComponent<Rigidbody>();
            body.mass = 0.01f;
            body.drag = 20;
            var controls = character.AddComponent<BasicCharacterControls>();
            sprite = new GameObject("Sprite").AddComponent<SpriteRenderer>();
            var sequence = new GameObject("Cutscene");
            cutscene = sequence.AddComponent<USSequencer>();
            cutscene.Duration = 2;
            controls.cutscene = cutscene;
            var colour = Scenes.Place("ChangeColor", "Untagged", 0, 0, sequence.transform).AddComponent<USChangeColorSprite>();
            colour.AffectedObject = sprite.gameObject;
            colour.newColor = Color.red;
            colour.FireTime = 0.05f;
            colour.Duration = 0.2f;
            var autoPlay = sequence.AddComponent<AutoPlaySequence>();
            autoPlay.delay = 0.2f;
            autoPlay.sequence = cutscene;
            sequence.AddComponent<AlterPlaybackForASequence>().sequence = cutscene;
            new GameObject("AmbientLight").AddComponent<AmbientLightAdjuster>();
            new GameObject("Help").AddComponent<BasicCharacterControllerGUI>();
        });
        return () =>
        {
            // EngineHost.GuiText is joined line by line and printed once, ahead of the first
            // status line.
            string help = helpShown ? string.Empty : string.Join(Environment.NewLine, EngineHost.GuiText) + Environment.NewLine;
            helpShown = true;
            return help + string.Format(CultureInfo.InvariantCulture, "t={0:F2}s character={1} cutscene={2} at {3:F2}s rate {4:F2} sprite={5} ambient={6}",
                Time.time, body.transform.position, cutscene.IsPlaying ? "playing" : "stopped", cutscene.RunningTime, cutscene.PlaybackRate, sprite.color, RenderSettings.ambientLight);
        };
    }
}
