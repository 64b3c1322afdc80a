using UnityEngine;

/// <summary>
/// ActorAnimations.cs
/// - Plays an actor's walk, idle and strike animations facing the right way
/// </summary>
public class ActorAnimations : MonoBehaviour {
    public enum ActorAnimationState {
        Walking,
        Idle,
        Striking
    }

    protected CoreDeclarations.DIRECTIONS lastFacingDirection;

    /// <summary>
    /// Animator state hashes by state and direction.
    /// </summary>
    private int[,] animationHashes;

    private ActorAnimationState currentAnimationState = ActorAnimationState.Idle;

    /// <summary>
    /// Goes back to Idle once a strike has played through.
    /// </summary>
    public ActorAnimationState CurrentAnimationState {
        get {
            if (currentAnimationState == ActorAnimationState.Striking && GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f) {
                currentAnimationState = ActorAnimationState.Idle;
            }
            return currentAnimationState;
        }
    }

    protected void InitializeAnimationHashContainer(int stateCount) {
        animationHashes = new int[stateCount, System.Enum.GetValues(typeof(CoreDeclarations.DIRECTIONS)).Length];
    }

    protected void SetAnimationHash(ActorAnimationState state, CoreDeclarations.DIRECTIONS direction, string stateName) {
        animationHashes[(int)state, (int)direction] = Animator.StringToHash(stateName);
    }

    /// <summary>
    /// Faces the stronger axis of the force and plays that walk.
    /// </summary>
    public void SetWalkAnimation(Vector2 force) {
        if (System.Math.Abs(force.x) > System.Math.Abs(force.y)) {
            lastFacingDirection = force.x < 0 ? CoreDeclarations.DIRECTIONS.LEFT : CoreDeclarations.DIRECTIONS.RIGHT;
        } else {
            lastFacingDirection = force.y < 0 ? CoreDeclarations.DIRECTIONS.DOWN : CoreDeclarations.DIRECTIONS.UP;
        }
        Play(ActorAnimationState.Walking);
    }

    public void SetIdleAnimation() {
        Play(ActorAnimationState.Idle);
    }

    public void SetStrikingAnimation() {
        Play(ActorAnimationState.Striking);
    }

    private void Play(ActorAnimationState state) {
        currentAnimationState = state;
        GetComponent<Animator>().Play(animationHashes[(int)state, (int)lastFacingDirection]);
    }
}
