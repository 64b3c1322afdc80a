using System.Reflection;
using UnityEngine;

/// <summary>
/// Builds the game's objects the way scene loading would, and runs frames.
/// </summary>
static class Scene
{
    public static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    public static void Run(float seconds)
    {
        for (int i = 0; i < seconds * 60; i++) EngineHost.Step(1f / 60);
    }

    public static GameObject Place(string name, string tag, float x, float y = 0)
    {
        var obj = new GameObject(name) { tag = tag };
        obj.transform.position = new Vector3(x, y, 0);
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
    /// Registers the main scene and the thirteen maps, each a root named as its scene with a border
    /// trigger along its bottom edge.
    /// </summary>
    public static void RegisterMaps()
    {
        EngineHost.RegisterScene("Main", () => { });
        for (int i = 0; i < 13; i++)
        {
            string name = "LevelFloorBG" + i;
            EngineHost.RegisterScene(name, () =>
            {
                var root = Place(name, "LevelPiece", 0);
                var border = Place("LevelBorder", "Untagged", 0, -3.6f);
                border.transform.parent = root.transform;
                Box(border, 8, 0.4f, true);
            });
        }
    }

    public static GameObject Player(LevelLogic level)
    {
        GameObject player = null;
        EngineHost.Build(() =>
        {
            player = Place("Player", "Player", 0);
            player.AddComponent<Rigidbody2D>().drag = 5;
            Box(player, 0.8f, 0.8f, false);
            var sprite = player.AddComponent<SpriteRenderer>();
            player.AddComponent<Animator>();
            var animations = player.AddComponent<PlayerAnimations>();
            var sword = new GameObject("Sword");
            sword.transform.parent = player.transform;
            sword.transform.localPosition = new Vector3(0, -0.5f, 0);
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
        });
        return player;
    }
}
