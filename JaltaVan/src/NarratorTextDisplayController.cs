using System;
using UnityEngine;

/// <summary>
/// A dialogue manager is really only good for default, in-line dialogue.
/// If you have a direct need to display small chunks of dialogue,
/// say, certain parts of a narrative, then another object-interface
/// to change the state that also feeds the dialogue manager is necessary.
/// </summary>
[RequireComponent(typeof(NarratorTextBank))]
[RequireComponent(typeof(NarratorTextDisplay))]
public class NarratorTextDisplayController : MonoBehaviour {

    private NarratorTextBank textBank;
    private NarratorTextDisplay textDisplay;

    public event Action SequenceCompletedEvent;

    [SerializeField]
    private string[] textDisplayIdSequence;

    private int curIdSequenceIndex;

    [SerializeField]
    private bool awaitInputToContinue;

    void Awake() {
        this.textBank = GetComponent<NarratorTextBank>();
        this.textDisplay = GetComponent<NarratorTextDisplay>();

        textDisplay.StreamCharactersFinishEvent += OnStreamCharactersFinishEvent;
    }

    void OnStreamCharactersFinishEvent() {
        // Completion is raised when the last id finishes streaming, before any automatic continue.
        if (this.curIdSequenceIndex == this.textDisplayIdSequence.Length-1 && SequenceCompletedEvent != null) {
            SequenceCompletedEvent();
        }

        if(!awaitInputToContinue) {
            ContinueSequence();
        }
    }

    public void DisplaySequence() {
        this.curIdSequenceIndex = 0;
        DisplaySequence(0);
    }

    public bool ContinueSequence() {
        // Past the last id, the index stays advanced and false is returned. Nothing more is
        // displayed.
        this.curIdSequenceIndex += 1;

        if(this.curIdSequenceIndex < this.textDisplayIdSequence.Length) {
            DisplaySequence(this.curIdSequenceIndex);
            
        } else {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Each id must exist in the text bank, or the lookup throws.
    /// </summary>
    private void DisplaySequence(int sequenceIndex) {
        string curDisplayString = this.textBank.GetNarratorLine(this.textDisplayIdSequence[sequenceIndex]);
        this.textDisplay.StreamCharacters(curDisplayString);
    }
}
