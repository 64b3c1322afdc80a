using UnityEngine;

/// <summary>
/// This script is for the sample scene only, it will eventually reset the sequencer to its original 
/// speed just so you can see how to achieve in game effects where you might want to slow time 
/// down temporarily, for instance in a platformer if a moving platform needs to move slower.
/// 
/// You would usually only achieve this by killing the major running event, which isn’t implemented
/// as a DeltaTime in itself, such as a MovePathToEvent.
/// </summary>
namespace JaltaVan
{
    public class AlterPlaybackForASequence : MonoBehaviour 
    {
        public USSequencer sequence;
        
        private float runningTime;

	    void Update () 
        {
            runningTime += Time.deltaTime;
            // For the first 5 seconds the rate drops by 1.0 per second, about 5.0 in all, then
            // stays where it ended. The timer keeps running even without a sequence.
            if(!sequence || runningTime > 5.0f)
                return;

            sequence.PlaybackRate -= Time.deltaTime * 1.0f;
	    }
    }
}
