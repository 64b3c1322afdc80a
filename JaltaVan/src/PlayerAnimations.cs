/*
 * Builds the player's animation table at Start. The initial facing is down, and each of the
 * walking, idle and striking states gets an Animator state path for each of the four directions,
 * registered through the ActorAnimations base.
 */
using UnityEngine;

/// <summary>
/// PlayerAnimations.cs
/// - Handles animations for the player
/// </summary>
public class PlayerAnimations : ActorAnimations {

    void Start() {
        lastFacingDirection = CoreDeclarations.DIRECTIONS.DOWN;

        // The argument 3 matches the three state groups registered below.
        base.InitializeAnimationHashContainer(3);
        
        // Walking..
        base.SetAnimationHash(ActorAnimationState.Walking, CoreDeclarations.DIRECTIONS.LEFT, "Base Layer.PlayerWalkLeft");
        base.SetAnimationHash(ActorAnimationState.Walking, CoreDeclarations.DIRECTIONS.DOWN, "Base Layer.PlayerWalkDown");
        base.SetAnimationHash(ActorAnimationState.Walking, CoreDeclarations.DIRECTIONS.UP, "Base Layer.PlayerWalkUp");
        base.SetAnimationHash(ActorAnimationState.Walking, CoreDeclarations.DIRECTIONS.RIGHT, "Base Layer.PlayerWalkRight");

        // Idling..
        base.SetAnimationHash(ActorAnimationState.Idle, CoreDeclarations.DIRECTIONS.LEFT, "Base Layer.PlayerIdleLeft");
        base.SetAnimationHash(ActorAnimationState.Idle, CoreDeclarations.DIRECTIONS.DOWN, "Base Layer.PlayerIdleDown");
        base.SetAnimationHash(ActorAnimationState.Idle, CoreDeclarations.DIRECTIONS.UP, "Base Layer.PlayerIdleUp");
        base.SetAnimationHash(ActorAnimationState.Idle, CoreDeclarations.DIRECTIONS.RIGHT, "Base Layer.PlayerIdleRight");

        // Striking..
        base.SetAnimationHash(ActorAnimationState.Striking, CoreDeclarations.DIRECTIONS.LEFT, "Base Layer.PlayerStrikeLeft");
        // Each path is the Animator layer name followed by the state name, so renaming a state in
        // the controller means updating the matching string here.
        base.SetAnimationHash(ActorAnimationState.Striking, CoreDeclarations.DIRECTIONS.DOWN, "Base Layer.PlayerStrikeDown");
        base.SetAnimationHash(ActorAnimationState.Striking, CoreDeclarations.DIRECTIONS.UP, "Base Layer.PlayerStrikeUp");
        base.SetAnimationHash(ActorAnimationState.Striking, CoreDeclarations.DIRECTIONS.RIGHT, "Base Layer.PlayerStrikeRight");
    }
}
