using UnityEngine;

/// <summary>
/// PlayerCollisionResponses.cs
/// * Handles all collision & collider responses.. 
/// </summary>
public class PlayerCollisionResponses : MonoBehaviour {

    void OnTriggerEnter2D(Collider2D other) {
        if(other.gameObject.tag == "Enemy") {
            // push back to prevent player sudden stopping
            Vector3 direction = (other.transform.position - this.transform.position).normalized;
            // Moves the player one world unit straight away from the enemy. If both share a
            // position, the direction is zero and nothing moves.
            this.transform.position -= direction;
        }
    }
}
