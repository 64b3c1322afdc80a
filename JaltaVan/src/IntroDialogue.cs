/*
 * Runs the narrator's sequence on start, and on completion the scene's LevelLogic advances to the
 * next map.
 */
using UnityEngine;

public class IntroDialogue : MonoBehaviour {
    [SerializeField]
    private NarratorTextDisplayController narrator;

    void Start () {
        narrator.SequenceCompletedEvent += OnIntroTextFinish;
        narrator.DisplaySequence();
    }

    void OnIntroTextFinish() {
        FindObjectOfType<LevelLogic>().AdvanceToNextMap();
    }
}
