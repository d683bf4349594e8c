/*
 * Data only: a level name, target position id, ladder flag and start point.
 */
using UnityEngine;

public class LevelLoaderTriggerManager : MonoBehaviour {

    public string LevelToLoadName;
    public int positionIdInLevelToLoad = 0;
    public bool inLadder = false;
    public GameObject startPoint;
}
