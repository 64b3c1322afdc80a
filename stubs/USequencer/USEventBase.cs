// Stand-in for the third-party cutscene sequencer: an event on a sequence's timeline.
using UnityEngine;

namespace JaltaVan
{
    public abstract class USEventBase : MonoBehaviour
    {
        public GameObject AffectedObject;
        public float FireTime;
        public float Duration;

        public abstract void FireEvent();

        /// <param name="runningTime">How long the event has been running.</param>
        public abstract void ProcessEvent(float runningTime);

        public abstract void StopEvent();

        public abstract void UndoEvent();
    }
}
