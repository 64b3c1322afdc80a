using UnityEngine;

/// <summary>
/// PlayerStats.cs
/// - maintains and advances player stats (awarded via gold or takes damage, etc)
/// </summary>
public class PlayerStats : MonoBehaviour {
    
}
