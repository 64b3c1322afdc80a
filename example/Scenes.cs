using System.Reflection;
using UnityEngine;

/// <summary>
/// The objects of the game's scenes, built in code and with their serialized fields set as scene
/// loading would.
/// </summary>
public static class Scenes
{
    public static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    public static GameObject Place(string name, string tag, float x, float y, Transform parent = null)
    {
        var obj = new GameObject(name) { tag = tag };
        obj.transform.position = new Vector3(x, y, 0);
        obj.transform.parent = parent;
        return obj;
    }

    public static BoxCollider2D Box(GameObject obj, float width, float height, bool trigger)
    {
        var box = obj.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        box.isTrigger = trigger;
        return box;
    }

    /// <summary>
    /// The player, tagged "Player", with its sword; its input advances the given level logic.
    /// </summary>
    public static GameObject Player(LevelLogic level, float y)
    {
        var player = Place("Player", "Player", 0, y);
        player.AddComponent<Rigidbody2D>().drag = 5;
        Box(player, 0.8f, 0.8f, false);
        var sprite = player.AddComponent<SpriteRenderer>();
        sprite.sortingOrder = 1;
        player.AddComponent<Animator>();
        var animations = player.AddComponent<PlayerAnimations>();
        var sword = Place("Sword", "Untagged", 0, y - 0.5f, player.transform);
        var stab = sword.AddComponent<SwordBehavior>();
        stab.stabSpeed = 4;
        stab.stabDistance = 0.5f;
        var input = player.AddComponent<PlayerInput>();
        input.levelLogicRef = level;
        input.swordGameObject = sword;
        input.playerAnimator = player.GetComponent<Animator>();
        input.playerAnimations = animations;
        player.AddComponent<PlayerCollisionResponses>();
        player.AddComponent<SpriteSorter>().spriteRenderer = sprite;
        foreach (string direction in new[] { "Left", "Down", "Up", "Right" })
        {
            EngineHost.SetClipLength("Base Layer.PlayerStrike" + direction, 0.5f);
        }
        return player;
    }

    /// <summary>
    /// A map's root, named as its scene and tagged "LevelPiece", with the border trigger along its
    /// bottom edge where the next map slides in from.
    /// </summary>
    public static GameObject Map(string name)
    {
        var root = Place(name, "LevelPiece", 0, 0);
        Box(Place("LevelBorder", "Untagged", 0, -3.6f, root.transform), 8, 0.4f, true);
        return root;
    }
}
