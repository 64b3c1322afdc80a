using UnityEngine;

/// <summary>
/// Runs frames, and builds the game's scenes as the host does, with maps that hold nothing.
/// </summary>
static class Scene
{
    public static void Run(float seconds)
    {
        for (int i = 0; i < seconds * 60; i++) EngineHost.Step(1f / 60);
    }

    public static void RegisterMaps()
    {
        EngineHost.RegisterScene("Main", () => { });
        for (int i = 0; i < 13; i++)
        {
            string name = "LevelFloorBG" + i;
            EngineHost.RegisterScene(name, () => Scenes.Map(name));
        }
    }

    public static GameObject Player(LevelLogic level)
    {
        GameObject player = null;
        EngineHost.Build(() => player = Scenes.Player(level, 0));
        return player;
    }
}
