/*
 * Plays the assigned sequence once, after a delay counted in seconds of game time from the first
 * Update.
 */
using UnityEngine;

namespace JaltaVan
{
    public class AutoPlaySequence : MonoBehaviour
    {
        public float delay = 1;
        public USSequencer sequence;

        float currentTime;
        bool hasPlayed;

        // Use this for initialization
        void Start()
        {
            if(!sequence)
            {
                Debug.LogError("You have added an AutoPlaySequence, however you haven't assigned it a sequence", this.gameObject);
                return;
            }
        }

        void Update()
        {
            if(hasPlayed)
                return;

            currentTime += Time.deltaTime;
            // With delay 1, play starts on the first frame the summed deltaTime reaches 1 second.
            // Start's early return does not stop Update, so this check keeps a missing sequence
            // from being played.
            if(currentTime >= delay && sequence)
            {
                sequence.Play();
                hasPlayed = true;
            }
        }
    }
}
