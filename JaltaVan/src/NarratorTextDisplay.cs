using System;
using UnityEngine;
using System.Collections;

/// <summary>
/// NarratorTextDisplay.cs
/// 
/// - Used to display specific words, in sequence, over a given interval.
///   Ex: "words appearing one letter at a time" over 3 seconds
/// </summary>
public class NarratorTextDisplay : MonoBehaviour {
    public event Action StreamCharactersFinishEvent;

    private TextMesh textMeshDisplay;

    [SerializeField]
    private float letterDelayInSeconds;

    [SerializeField]
    private int newLineCharacterLimit;

    private bool isStreamingCharacters;

    void Awake() {
        textMeshDisplay = GetComponent<TextMesh>();
        
        textMeshDisplay.GetComponent<Renderer>().sortingLayerName = "TextOverlay";
    }

    /// <summary>
    /// Begins streaming characters with a specific delay per character.
    /// </summary>
    /// <param name="textToDisplay">Must be cached before passed through</param>
    public void StreamCharacters(string textToDisplay) {

        if (isStreamingCharacters) {
            // StopCoroutine by name only stops coroutines started by name, which is why the call
            // below also passes a string. A stopped run never raises the finish event.
            StopCoroutine("StreamCharactersCoroutine");
        }

        StartCoroutine("StreamCharactersCoroutine", textToDisplay);
    }

    IEnumerator StreamCharactersCoroutine(string textToDisplay) {

        isStreamingCharacters = true;

        textMeshDisplay.text = string.Empty;
        foreach (char currentLetter in textToDisplay) {
            textMeshDisplay.text += currentLetter;

            // Whitespace is added without a wait. With a 0.1 s delay, "hi there" makes 7 waits,
            // about 0.7 s.
            if (char.IsWhiteSpace(currentLetter))
                continue;

            yield return new WaitForSeconds(letterDelayInSeconds);
        }

        isStreamingCharacters = false;

        if (StreamCharactersFinishEvent != null) {
            StreamCharactersFinishEvent();
        }
    }
}
