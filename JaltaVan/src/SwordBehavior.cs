using UnityEngine;

public class SwordBehavior : MonoBehaviour
{
    public float stabSpeed;
    public float stabDistance;
    public float currentSwordLerp;

    private Vector3 originalPosition;
    private Vector3 finalPosition;

    private sbyte moveDirection;

	void Start()
    {
        this.originalPosition = this.transform.localPosition;
        // Computed once in Start, so later changes to stabDistance have no effect.
        this.finalPosition = new Vector3(this.originalPosition.x, this.originalPosition.y - stabDistance, this.originalPosition.z);

        // Starting at 0 and moving back, the first Update hides the sword and turns the direction
        // outward, so the next activation stabs.
        this.moveDirection = -1;
        this.currentSwordLerp = 0;
	}

	void Update()
    {
        // Each leg takes 1 / stabSpeed seconds. A stabSpeed of 4 gives 0.25 s out and 0.25 s back.
        this.currentSwordLerp += this.stabSpeed * Time.deltaTime * this.moveDirection;

        if(this.currentSwordLerp > 1.0f) {
            this.currentSwordLerp = 1.0f;
            this.moveDirection = -1;
        } else if(this.currentSwordLerp < 0.0f) {
            // once it returns to the start, we want to hide and reset our state so that the player-script can turn us on and off again in the future
            this.currentSwordLerp = 0.0f;
            this.moveDirection = 1;

            this.gameObject.SetActive(false);
        }

        this.transform.localPosition = Vector3.Lerp(this.originalPosition, this.finalPosition, this.currentSwordLerp);
	}

    void OnDisable() {
        // redundantly ensure that we are at the correct position on disable,
        // so that when we come back, we're in the correct starting position...
        this.transform.localPosition = originalPosition;
    }
}
