// Stand-in for the third-party cutscene sequencer: a sequence that plays the events on it and its
// children along its own running time.
using System.Collections.Generic;
using UnityEngine;

namespace JaltaVan
{
    public class USSequencer : MonoBehaviour
    {
        private readonly HashSet<USEventBase> m_Fired = new HashSet<USEventBase>();
        private readonly HashSet<USEventBase> m_Stopped = new HashSet<USEventBase>();

        public float Duration = 10f;

        public bool IsPlaying { get; private set; }

        public float PlaybackRate { get; set; } = 1f;

        public float RunningTime { get; private set; }

        public void Play()
        {
            IsPlaying = true;
        }

        /// <summary>
        /// Moves the running time by deltaTime x PlaybackRate. Each event fires at its fire time, is
        /// processed while it lasts, stops at its end, and is undone when time runs back before it.
        /// The sequence stops at its duration, or back at the start.
        /// </summary>
        void Update()
        {
            if (!IsPlaying) return;
            RunningTime = System.Math.Max(0f, System.Math.Min(Duration, RunningTime + Time.deltaTime * PlaybackRate));
            foreach (var e in GetComponentsInChildren<USEventBase>())
            {
                if (!m_Fired.Contains(e) && RunningTime >= e.FireTime)
                {
                    m_Fired.Add(e);
                    e.FireEvent();
                }
                else if (m_Fired.Contains(e) && RunningTime < e.FireTime)
                {
                    m_Fired.Remove(e);
                    m_Stopped.Remove(e);
                    e.UndoEvent();
                    continue;
                }
                if (!m_Fired.Contains(e) || m_Stopped.Contains(e)) continue;
                if (RunningTime >= e.FireTime + e.Duration)
                {
                    m_Stopped.Add(e);
                    e.StopEvent();
                }
                else
                {
                    e.ProcessEvent(RunningTime - e.FireTime);
                }
            }
            if (RunningTime >= Duration || (RunningTime <= 0f && PlaybackRate < 0f)) IsPlaying = false;
        }
    }
}
