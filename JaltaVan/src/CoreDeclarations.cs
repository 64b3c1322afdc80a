/// <summary>
/// CoreDeclarations.cs
/// - Declarations shared across the game's scripts
/// </summary>
public class CoreDeclarations {
    public enum DIRECTIONS {
        LEFT,
        DOWN,
        UP,
        RIGHT
    }
}
