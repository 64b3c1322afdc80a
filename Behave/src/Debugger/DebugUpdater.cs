/*
 * Keeps one hidden object, kept across scene loads, that calls Debugging.Update while the
 * application plays. The static Start finds or creates it and sets the rate in calls per second.
 * The static Stop destroys it, which ends the loop. The coroutine Start rereads the rate on each
 * pass, so a later static Start call changes the rate of a loop that is already running.
 */
using System.Collections;
using UnityEngine;

namespace Behave.Debugger
{
    public class DebugUpdater : MonoBehaviour
    {
        #region Private Fields 

        private int m_Frequency;

        #endregion 

        #region Public Methods 

        public static void Start(int frequency = 20)
        {
            var instance = (DebugUpdater)FindObjectOfType(typeof(DebugUpdater));

            if (instance == null)
            {
                instance = new GameObject("Behave debug updater").AddComponent<DebugUpdater>();
            }

            instance.m_Frequency = frequency;
        }

        public static void Stop()
        {
            var instance = (DebugUpdater)FindObjectOfType(typeof(DebugUpdater));

            if (instance != null)
            {
                Destroy(instance.gameObject);
            }
        }

        #endregion 

        private void Awake()
        {
            gameObject.hideFlags = HideFlags.HideInHierarchy
                    | HideFlags.DontSaveInEditor
                    | HideFlags.NotEditable;
            DontDestroyOnLoad(gameObject);
        }

        private IEnumerator Start()
        {
            while (Application.isPlaying)
            {
                Debugging.Update();

                // A zero or negative rate calls the update every frame; a rate of 20 waits 1.0 /
                // 20 = 0.05 seconds between calls.
                if (m_Frequency < 1)
                {
                    yield return null;
                }
                else
                {
                    yield return new WaitForSeconds(1.0f / m_Frequency);
                }
            }
        }
    }
}
