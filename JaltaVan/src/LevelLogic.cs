using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// LevelLogic.cs
/// - Interacts and handles Level changes
/// </summary>
public class LevelLogic : MonoBehaviour {

    /// <summary>
    /// Raised after a slide ends, once the new map sits at the origin and isTransitioningToNextMap
    /// is false again.
    /// </summary>
    public event System.Action LevelPieceTransitionFinish;

    public const float TRANSITION_SPEED = 6f;
    /// <summary>
    /// Added to the current map's y to place the next map below it before it slides up into view.
    /// </summary>
    public const float NEXT_MAP_STARTING_OFFSET_Y = -7.62f; // found by measurement

    [HideInInspector]
    public GameObject currentMap;
    private GameObject nextMap;

    private GameObject playerGameObject;

    public bool isTransitioningToNextMap;

    public int CurrentLevel { get; private set; }

    public HashSet<Transform> transitioningObjects = new HashSet<Transform>();

    private string[] mapNamesArray = new string[] {
        "LevelFloorBG0",
        "LevelFloorBG1",
        "LevelFloorBG2",
        "LevelFloorBG3",
        "LevelFloorBG4",
        "LevelFloorBG5",
        "LevelFloorBG6",
        "LevelFloorBG7",
        "LevelFloorBG8",
        "LevelFloorBG9",
        "LevelFloorBG10",
        "LevelFloorBG11",
        "LevelFloorBG12"
    };

    void Start() {
        StartCoroutine(CoStart());
    }

    /// <summary>
    /// Waits 2 seconds, then loads the first map scene additively and finds its root object by
    /// name.
    /// </summary>
    IEnumerator CoStart() {
        yield return new WaitForSeconds(2f);

        // init
        CurrentLevel = 0;

        // get player references
        playerGameObject = GameObject.FindGameObjectWithTag("Player");

        // async load next scene
        transitioningObjects.Add(playerGameObject.transform);
        Application.LoadLevelAdditive(mapNamesArray[CurrentLevel]);

        // LoadLevelAdditive completes at the end of the frame, so the map's objects can only be
        // found after this yield.
        yield return null;

        // grab current map tag of scene
        string levelFloorName = mapNamesArray[CurrentLevel];
        // The map's root object must have the same name as its scene, or this lookup finds
        // nothing.
        currentMap = GameObject.Find(levelFloorName);

        yield return null;
    }

    #region Level Transitioning

    public void AdvanceToNextMap() {
        StartCoroutine(CoAdvanceToNextMap());
    }

    /// <summary>
    /// Loading, including the offset, must finish before the slide starts.
    /// </summary>
    IEnumerator CoAdvanceToNextMap() {
        yield return StartCoroutine(CoLoadNextMap());
        yield return StartCoroutine(CoTransitionViewToNextMap());
    }

    IEnumerator CoLoadNextMap() {
        // increment the level, since we're requesting a new level to be loaded.
        CurrentLevel += 1;
        Application.LoadLevelAdditive(CurrentLevel+1);

        yield return null;

        // initially collect any active level pieces
        GameObject[] activeLevelPieces = GameObject.FindGameObjectsWithTag("LevelPiece");
        GameObject[] activeLevelPieceReplacements = GameObject.FindGameObjectsWithTag("LevelPieceReplacement");

        int totalLevelPieceCount = activeLevelPieces.Length + activeLevelPieceReplacements.Length;
        List<GameObject> totalLevelPieces = new List<GameObject>(totalLevelPieceCount);

        totalLevelPieces.AddRange(activeLevelPieces);
        totalLevelPieces.AddRange(activeLevelPieceReplacements);

        // ask if the totalLevelPieces array is odd, then invoke exception..
        if (totalLevelPieces.Count != 2) {
            Debug.LogException(new System.Exception("Attempting to load an odd amount of level pieces."));
        }

        // grab a reference to the next-map
        if (currentMap == totalLevelPieces[0]) {
            nextMap = totalLevelPieces[1];
        } else {
            nextMap = totalLevelPieces[0];
        }

        // finally offset the next map slightly so it can slide in after the current map has completed its transitions.
        float mapYoffset = currentMap.transform.position.y + NEXT_MAP_STARTING_OFFSET_Y;
        // With the current map at y = 0, the next map is moved 7.62 units down. The shift adds to
        // its loaded position rather than replacing it.
        nextMap.transform.position += new Vector3(0, mapYoffset, 0);
    }

    IEnumerator CoTransitionViewToNextMap() {

        // PlayerInput checks this flag, so no second transition starts while this one runs.
        this.isTransitioningToNextMap = true;

        // ~ re-parent the player so it moves along with the level pieces (childing makes it easier to move)
        foreach (Transform transitionObj in transitioningObjects) {
            transitionObj.parent = nextMap.transform;
        }

        // ~ transition view to the next level piece
        float src = NEXT_MAP_STARTING_OFFSET_Y;
        float dst = 0f;

        float transitionTime = .5f;

        // (0 - (-7.62)) / 0.5 = 15.24 units per second.
        float offsetPerFrame = (dst - src) / transitionTime;
        float offsetPerFrameWithDeltaTime = offsetPerFrame * Time.deltaTime;

        float start = Time.time;
        
        // Runs until the next map reaches or passes y = 0. Any overshoot is snapped back to zero
        // after the loop.
        while(nextMap.transform.position.y < 0f) {
            currentMap.transform.Translate(0, offsetPerFrameWithDeltaTime, 0);
            nextMap.transform.Translate(0, offsetPerFrameWithDeltaTime, 0);
            
            yield return null;
            offsetPerFrameWithDeltaTime = offsetPerFrame * Time.deltaTime;
        }

        
        float end = Time.time;
        Debug.Log("Transition occured in " + (end - start) + " seconds");

        // ~ unload the unwanted map-prefab (the current map)
        Destroy(currentMap);
        
        // ~ ensure that the next map prefab is set properly to (0, 0, 0)
        nextMap.transform.position = Vector3.zero;
        currentMap = nextMap;
        nextMap = null;

        // ~ await one game loop to ensure accidental collisions aren't triggered as a result of snapping the offset
        yield return null;

        this.isTransitioningToNextMap = false;

        if(LevelPieceTransitionFinish != null) {
            LevelPieceTransitionFinish();
        }
    }

    /// <summary>
    /// Checks whether a next map exists, so that the next-level sequence doesn't go out of bounds
    /// </summary>
    /// <returns></returns>
    public bool DoesNextMapExist() {
        // There are 13 names, so the last index is 12. This returns false once CurrentLevel
        // reaches 12.
        if (CurrentLevel + 1 >= mapNamesArray.Length) {
            Debug.Log("Requested level index is out of bounds. Level does not exist.");
            return false;
        }

        string path = Application.dataPath + "/CoreGame/Scenes/Resources/" + mapNamesArray[CurrentLevel + 1] + ".unity";

        return true;
    }
    #endregion
}
