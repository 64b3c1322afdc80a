/*
 * Runs the knight game's scripts in the simulated engine host and checks level flow, narration,
 * player control, collisions, the ending and the sequencer sample by stepping time and reading
 * object state. Time moves through Scene.Run for spans in seconds and through EngineHost.Step for
 * single frames of 1/60 s; keys are held and released through EngineHost, and private serialized
 * fields are set with Scenes.Set. Level builds a fresh LevelLogic after registering maps, and
 * Transition waits for its finish event, so map changes are checked only once they have completed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JaltaVan;
using JaltaVan.Shared;
using UnityEngine;
using Xunit;

public class GameTests
{
    public GameTests() { EngineHost.Reset(); }

    static LevelLogic Level()
    {
        // Maps are registered first, so they are already there when the component is added.
        Scene.RegisterMaps();
        return new GameObject("LevelLogic").AddComponent<LevelLogic>();
    }

    static void Transition(LevelLogic level)
    {
        bool finished = false;
        // Each call adds a new handler to the event; the lambda captures the local flag and sets
        // it when the transition ends.
        level.LevelPieceTransitionFinish += () => finished = true;
        // Allows up to 300 frames, five seconds of game time, before the assertion fails.
        for (int i = 0; i < 300 && !finished; i++) EngineHost.Step(1f / 60);
        Assert.True(finished);
    }

    [Fact]
    public void LevelsLoadAndSlideInFromBelow()
    {
        var level = Level();
        var player = Scene.Player(level);
        // The first map must appear between 1.9 and 2.1 seconds after the start, and not before.
        Scene.Run(1.9f);
        Assert.Null(GameObject.Find("LevelFloorBG0"));
        Scene.Run(0.2f);
        Assert.Equal(GameObject.Find("LevelFloorBG0"), level.currentMap);

        level.AdvanceToNextMap();
        Scene.Run(0.05f);
        var next = GameObject.Find("LevelFloorBG1");
        // 0.05 s into the change, the next map still sits below y -7 while it slides up to the
        // origin, where it ends.
        Assert.True(next.transform.position.y < -7f);
        Assert.True(level.isTransitioningToNextMap);
        Transition(level);
        Assert.Null(GameObject.Find("LevelFloorBG0"));
        Assert.Equal(next, level.currentMap);
        Assert.Equal(Vector3.zero, next.transform.position);
        // After the change, the player is parented under the new map.
        Assert.Equal(next.transform, player.transform.parent);
        Assert.Equal(1, level.CurrentLevel);

        // Standing at y -2 while holding S must start the next change without a call to
        // AdvanceToNextMap.
        player.transform.position = new Vector3(0, -2, 0);
        EngineHost.Hold(KeyCode.S);
        Transition(level);
        Assert.Equal(2, level.CurrentLevel);
        Assert.Equal(GameObject.Find("LevelFloorBG2"), level.currentMap);

        // Set through reflection to a level past the last map; DoesNextMapExist must then return
        // false and log the out-of-bounds message.
        typeof(LevelLogic).GetProperty("CurrentLevel").SetValue(level, 12);
        Assert.False(level.DoesNextMapExist());
        Assert.Contains("Requested level index is out of bounds. Level does not exist.", EngineHost.Log);
    }

    [Fact]
    public void TheIntroStreamsLetterByLetterThenMovesOn()
    {
        var level = Level();
        Scene.Player(level);
        TextMesh text = null;
        NarratorTextDisplayController controller = null;
        EngineHost.Build(() =>
        {
            var narrator = new GameObject("Narrator");
            text = narrator.AddComponent<TextMesh>();
            narrator.AddComponent<Renderer>();
            controller = narrator.AddComponent<NarratorTextDisplayController>();
            Scenes.Set(narrator.GetComponent<NarratorTextDisplay>(), "letterDelayInSeconds", 0.05f);
            // The ids keep their brackets because the bank's keys include them; the lookup at the
            // end shows that a bare id is not found.
            Scenes.Set(controller, "textDisplayIdSequence", new[] { "[Intro0]", "[Intro1]" });
            Scenes.Set(narrator.AddComponent<IntroDialogue>(), "narrator", controller);
        });
        var shown = new List<string>();
        // Steps at most 600 frames, ten seconds, and stops as soon as the level leaves 0; shown
        // records only changes, so frames that repeat the same text add nothing.
        for (int i = 0; i < 600 && level.CurrentLevel == 0; i++)
        {
            EngineHost.Step(1f / 60);
            if (shown.LastOrDefault() != text.text) shown.Add(text.text);
        }
        Assert.Equal(new[] { "L", "Lo", "Lon", "Long", "Long a" }, shown.Take(5));
        Assert.Contains("Long ago, a knight woke in a cold keep.\nThe way out led down.", shown);
        // By the time the level advances, the last line of the sequence is the one on screen.
        Assert.Equal("Walk on, and mind your sword.\n", text.text);
        Assert.Equal(1, level.CurrentLevel);
        // Replaying the sequence keeps the final text and advances the level a second time, to 2.
        controller.DisplaySequence();
        Scene.Run(6);
        Assert.Equal("Walk on, and mind your sword.\n", text.text);
        Assert.Equal(2, level.CurrentLevel);

        var bank = text.GetComponent<NarratorTextBank>();
        Assert.Equal("Walk on, and mind your sword.\n", bank.GetNarratorLine("[Intro1]"));
        Assert.Throws<KeyNotFoundException>(() => bank.GetNarratorLine("Intro1"));
    }

    [Fact]
    public void ThePlayerWalksFacingTheWayAndStrikesWithTheSword()
    {
        var level = Level();
        var player = Scene.Player(level);
        var animator = player.GetComponent<Animator>();
        var animations = player.GetComponent<PlayerAnimations>();
        var sword = player.transform.GetComponentInChildren<SwordBehavior>().gameObject;
        // The strike clip is given a length of 0.6 s, so the strike's timing below can be checked.
        EngineHost.SetClipLength("Base Layer.PlayerStrikeLeft", 0.6f);

        // Holding A must walk the player left past x -0.1, with the left-walk state playing and
        // the sword hidden.
        EngineHost.Hold(KeyCode.A);
        Scene.Run(0.5f);
        Assert.True(player.transform.position.x < -0.1f);
        Assert.Equal(ActorAnimations.ActorAnimationState.Walking, animations.CurrentAnimationState);
        Assert.Equal(Animator.StringToHash("Base Layer.PlayerWalkLeft"), animator.GetCurrentAnimatorStateInfo(0).fullPathHash);
        Assert.False(sword.activeSelf);
        EngineHost.Release(KeyCode.A);
        Scene.Run(0.1f);
        // After release, the animator idles facing left, the last direction walked.
        Assert.Equal(Animator.StringToHash("Base Layer.PlayerIdleLeft"), animator.GetCurrentAnimatorStateInfo(0).fullPathHash);

        // Space is held one frame before W, so the strike starts while the player faces left and
        // stays StrikeLeft even with W held.
        EngineHost.Hold(KeyCode.Space);
        EngineHost.Step(1f / 60);
        EngineHost.Hold(KeyCode.W);
        Scene.Run(0.15f);
        Assert.Equal(ActorAnimations.ActorAnimationState.Striking, animations.CurrentAnimationState);
        Assert.Equal(Animator.StringToHash("Base Layer.PlayerStrikeLeft"), animator.GetCurrentAnimatorStateInfo(0).fullPathHash);
        Assert.True(sword.activeSelf);
        // Mid-strike the sword is shown and lowered below local y -0.6; 0.4 s later it is hidden
        // and back at local y -0.5.
        Assert.True(sword.transform.localPosition.y < -0.6f);
        Scene.Run(0.4f);
        Assert.False(sword.activeSelf);
        Assert.Equal(-0.5f, sword.transform.localPosition.y, 3);
        // While striking, holding W gives no upward velocity; once the strike is over, the player
        // walks up.
        Assert.True(player.GetComponent<Rigidbody2D>().velocity.y <= 0);
        Scene.Run(0.2f);
        Assert.Equal(Animator.StringToHash("Base Layer.PlayerWalkUp"), animator.GetCurrentAnimatorStateInfo(0).fullPathHash);
        Assert.True(player.GetComponent<Rigidbody2D>().velocity.y > 0);

        EngineHost.ReleaseAll();
        Scene.Run(0.1f);
        // Keypad0 starts a strike just as Space does.
        EngineHost.Hold(KeyCode.Keypad0);
        Scene.Run(0.05f);
        Assert.Equal(ActorAnimations.ActorAnimationState.Striking, animations.CurrentAnimationState);
    }

    [Fact]
    public void TouchingEnemiesPushesBackAndAlliesSortBelow()
    {
        GameObject player = null, enemy = null, ally = null;
        EngineHost.Build(() =>
        {
            player = Scenes.Place("Player", "Player", 0, 0);
            // The player and enemy boxes are 0.8 wide and start 0.5 apart, so they overlap at
            // once.
            Scenes.Box(player, 0.8f, 0.8f, false);
            var sprite = player.AddComponent<SpriteRenderer>();
            sprite.sortingOrder = 2;
            player.AddComponent<PlayerCollisionResponses>();
            player.AddComponent<SpriteSorter>().spriteRenderer = sprite;
            enemy = Scenes.Place("Enemy", "Enemy", 0.5f, 0);
            Scenes.Box(enemy, 0.8f, 0.8f, true);
            ally = Scenes.Place("Ally", "Ally", 20, 0);
            Scenes.Box(ally, 0.8f, 0.8f, true);
            ally.AddComponent<SpriteRenderer>().sortingOrder = 5;
        });
        Scene.Run(0.05f);
        // The contact must push the player to x -1 within 0.05 s.
        Assert.Equal(-1f, player.transform.position.x, 3);

        // Moving the ally onto the player raises the player's order to 6, one above the ally's 5;
        // moving it away restores the player's own 2.
        ally.transform.position = new Vector3(-0.5f, 0.3f, 0);
        Scene.Run(0.05f);
        Assert.Equal(6, player.GetComponent<SpriteRenderer>().sortingOrder);
        ally.transform.position = new Vector3(20, 0, 0);
        Scene.Run(0.05f);
        Assert.Equal(2, player.GetComponent<SpriteRenderer>().sortingOrder);
    }

    [Fact]
    public void TheEndingRemovesThePlayerAndPlaysItsSequence()
    {
        var level = Level();
        Scene.Player(level);
        USSequencer sequence = null;
        EngineHost.Build(() =>
        {
            var ending = new GameObject("Ending");
            sequence = ending.AddComponent<USSequencer>();
            Scenes.Set(ending.AddComponent<PlayerEndingSequenceController>(), "chainedSequenceStart", sequence);
        });
        // 2.1 s lets the first map load, as the level test shows, before the level advances.
        Scene.Run(2.1f);
        level.AdvanceToNextMap();
        Transition(level);
        // Once the change ends, the Player-tagged object is gone and the chained sequence is
        // playing.
        Assert.Null(GameObject.FindGameObjectWithTag("Player"));
        Assert.True(sequence.IsPlaying);
    }

    [Fact]
    public void TheSequencerSamplePlaysItsCutscene()
    {
        Rigidbody body = null;
        USSequencer cutscene = null, slowed = null;
        SpriteRenderer sprite = null;
        EngineHost.Build(() =>
        {
            var character = new GameObject("Character");
            body = character.AddComponent<Rigidbody>();
            body.drag = 2;
            var controls = character.AddComponent<BasicCharacterControls>();
            sprite = new GameObject("Sprite").AddComponent<SpriteRenderer>();
            var sequence = new GameObject("Cutscene");
            cutscene = sequence.AddComponent<USSequencer>();
            // Cutscene timings: it auto-plays after 0.5 s, lasts 0.4 s, and its red colour event
            // runs from 0.1 s to 0.3 s into it.
            cutscene.Duration = 0.4f;
            controls.cutscene = cutscene;
            var timeline = new GameObject("Event");
            timeline.transform.parent = sequence.transform;
            var colour = timeline.AddComponent<USChangeColorSprite>();
            colour.AffectedObject = sprite.gameObject;
            colour.newColor = Color.red;
            colour.FireTime = 0.1f;
            colour.Duration = 0.2f;
            var autoPlay = sequence.AddComponent<AutoPlaySequence>();
            autoPlay.delay = 0.5f;
            autoPlay.sequence = cutscene;
            slowed = new GameObject("Slowed").AddComponent<USSequencer>();
            slowed.gameObject.AddComponent<AlterPlaybackForASequence>().sequence = slowed;
            new GameObject("Light").AddComponent<AmbientLightAdjuster>();
            new GameObject("Help").AddComponent<BasicCharacterControllerGUI>();
        });
        EngineHost.Hold(KeyCode.W);
        // At 0.45 s the 0.5 s delay has not yet run out; holding W gives a negative x velocity,
        // and the help text and red ambient light are already in place.
        Scene.Run(0.45f);
        Assert.False(cutscene.IsPlaying);
        Assert.True(body.velocity.x < 0);
        Assert.Contains("W, A, S and D : Move Character.", EngineHost.GuiText);
        Assert.Equal(Color.red, RenderSettings.ambientLight);

        Scene.Run(0.1f);
        // At 0.55 s the cutscene has started.
        Assert.True(cutscene.IsPlaying);
        EngineHost.Hold(KeyCode.D);
        Scene.Run(0.1f);
        // At 0.65 s, 0.15 s into the cutscene, the event holds the sprite red, and holding D does
        // not move the body along z.
        Assert.Equal(Color.red, sprite.color);
        Assert.Equal(0f, body.velocity.z);
        Scene.Run(0.2f);
        // At 0.85 s, 0.35 s in, the event has ended and the sprite is white again; at 0.95 s the
        // 0.4 s cutscene is over, and D moves the body along z once more.
        Assert.Equal(new Color(1, 1, 1, 1), sprite.color);
        Scene.Run(0.1f);
        Assert.False(cutscene.IsPlaying);
        Scene.Run(0.1f);
        Assert.True(body.velocity.z > 0);

        // Total elapsed time reaches 2 s here, with a playback rate of about -1, then 6 s, with
        // about -4.
        Scene.Run(0.95f);
        Assert.Equal(-1f, slowed.PlaybackRate, 1);
        Scene.Run(4f);
        Assert.Equal(-4f, slowed.PlaybackRate, 1);
    }

    [Fact]
    public void RevealingAFileRunsTheFileBrowser()
    {
        string root = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(root, "KnightGame.slnx"))) root = Path.GetDirectoryName(root);
        string bin = Path.Combine(root, "stubs", "bin");
        string path = Environment.GetEnvironmentVariable("PATH");
        // Prepends the stub binaries folder to PATH only once, so repeated runs don't stack copies
        // and the stub is found before any installed program.
        if (!path.StartsWith(bin)) Environment.SetEnvironmentVariable("PATH", bin + Path.PathSeparator + path);
        // The space in the file name must come through intact in the logged message.
        string file = Path.Combine(Path.GetTempPath(), "knight save.txt");
        File.WriteAllText(file, "");

        Assert.True(OpenFactory.PlatformCanOpen());
        OpenFactory.CreateOpen().OpenFolderToDisplayFile(file);
        // The stub is expected to log the folder and the file name it was given.
        Assert.Contains("nautilus shows folder " + Path.GetDirectoryName(file) + " with file knight save.txt", EngineHost.Log);
        Assert.True(new IOHelper().FileExists(file));
        Assert.False(new IOHelper().FileExists(file + ".missing"));
    }

    [Fact]
    public void RotationCoversTheFullCircle()
    {
        Vector3 direction;
        Assert.Equal(45f, MathUtilities.FullRangeRotationFromOriginToTarget(Vector3.zero, new Vector3(1, 1, 0), out direction), 3);
        // From (1,1) to (2,0) the direction is down and to the right, which is reported as 315
        // degrees rather than -45; the direction returned through out has unit length.
        Assert.Equal(315f, MathUtilities.FullRangeRotationFromOriginToTarget(new Vector3(1, 1, 0), new Vector3(2, 0, 0), out direction), 3);
        Assert.Equal(1f, direction.magnitude, 3);
    }
}
