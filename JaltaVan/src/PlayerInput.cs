using UnityEngine;

/// <summary>
/// PlayerInput.cs
/// - Handles all player input
/// </summary>
public class PlayerInput : MonoBehaviour {
    public float SPEED = 10f;

    public LevelLogic levelLogicRef;
        
    public GameObject swordGameObject;

    public Animator playerAnimator;
    public ActorAnimations playerAnimations;

    void Update()
    {
        // While a strike plays, both movement and new strikes are ignored.
        if(playerAnimations.CurrentAnimationState != ActorAnimations.ActorAnimationState.Striking) {
            float verticalAxis = Input.GetAxis("Vertical") * SPEED;
            float horizontalAxis = Input.GetAxis("Horizontal") * SPEED;
            
            Vector2 forceVec = new Vector2(horizontalAxis, verticalAxis); // just need x, and z axes basically

            // As an impulse over this frame's time, the push does not grow with the frame rate.
            GetComponent<Rigidbody2D>().AddForce(forceVec * Time.deltaTime, ForceMode2D.Impulse);

            // animate if not already
            if (!Mathf.Approximately(forceVec.magnitude, 0.0f)) {
                playerAnimations.SetWalkAnimation(forceVec);
            } else {
                playerAnimations.SetIdleAnimation();
            }


            #region Handle Attacking Input
            KeyCode strikeKeyCode = KeyCode.Space;
            KeyCode strikeKeyCodeCompat = KeyCode.Keypad0;

            if (Input.GetKeyDown(strikeKeyCode) || Input.GetKeyDown(strikeKeyCodeCompat)) {
                playerAnimations.SetStrikingAnimation();
                swordGameObject.SetActive(true);
            }
            #endregion
        }
    }

    void OnTriggerEnter2D(Collider2D other) {
        // DoesNextMapExist logs every time it returns false. The transition flag stops a second
        // advance during a slide. The border object must be named exactly "LevelBorder".
        if(levelLogicRef.DoesNextMapExist() && // ( prevent out of bounds exceptions )
            !levelLogicRef.isTransitioningToNextMap && // ensure we're not currently in transition
            other != null && other.gameObject.name == "LevelBorder") { // ensure we're entering the right zones to transition level
            levelLogicRef.AdvanceToNextMap();
        }
    }
}
