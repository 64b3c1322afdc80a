using UnityEngine;
using JaltaVan;

/// <summary>
/// Waits for the next level transition to finish, then removes the player
/// and starts the chained scripted sequence.
/// </summary>
public class PlayerEndingSequenceController : MonoBehaviour {

    [SerializeField]
    private USSequencer chainedSequenceStart;

    private LevelLogic levelLogicRef;

    void Start() {
        this.levelLogicRef = FindObjectOfType<LevelLogic>();
        this.levelLogicRef.LevelPieceTransitionFinish += OnLevelTransitionFinish;
    }

    void OnLevelTransitionFinish() {
        // Unsubscribing first means only the first transition after Start ends the game.
        this.levelLogicRef.LevelPieceTransitionFinish -= OnLevelTransitionFinish;

        // remove player
        GameObject playerObj = GameObject.FindGameObjectWithTag("Player");
        // Destroys the first object tagged Player. chainedSequenceStart must be assigned before
        // this runs.
        Destroy(playerObj);

        // begin scripted sequence
        this.chainedSequenceStart.Play();
    }
}
