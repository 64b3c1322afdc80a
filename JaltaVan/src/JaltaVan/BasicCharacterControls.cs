/*
 * Moves the rigidbody with WASD forces every frame unless the assigned cutscene is playing, which
 * hands control to the sequence.
 */
using UnityEngine;

namespace JaltaVan
{
    public class BasicCharacterControls : MonoBehaviour
    {
        public float strength = 10;
        public USSequencer cutscene;

        void Update()
        {
            if(cutscene && cutscene.IsPlaying)
                return;
                
            // Force scales with frame time: strength 10 at 0.02 s per frame gives 0.2 per held
            // key. W pushes along negative local X and A along negative local Z.
            float magnitude = strength * Time.deltaTime;
            if (Input.GetKey(KeyCode.W))
            {
                GetComponent<Rigidbody>().AddRelativeForce(-magnitude, 0, 0);
            }

            if (Input.GetKey(KeyCode.S))
            {
                GetComponent<Rigidbody>().AddRelativeForce(magnitude, 0, 0);
            }

            if (Input.GetKey(KeyCode.A))
            {
                GetComponent<Rigidbody>().AddRelativeForce(0, 0, -magnitude);
            }

            if (Input.GetKey(KeyCode.D))
            {
                GetComponent<Rigidbody>().AddRelativeForce(0, 0, magnitude);
            }
        }
    }
}
