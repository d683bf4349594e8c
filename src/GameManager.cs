/*
 * Holds the global game state and the play-time counter; playedTime starts from the current save
 * slot's value and grows each frame.
 */
using UnityEngine;

/// <summary>
/// This is the main GameManager.
/// </summary>
public class GameManager : MonoBehaviour {

    public static GameManager instance;
    public enum GameState { play, pause, map, text, upgrade, dead, end }
    public GameState gameState = GameState.play;

    public int gemsCount = 0;
    public int gemsCountNG = 0;

    public float playedTime = 0;

    void Awake () {
		instance = this;
        gameState = GameState.play;
    }

    private void Start() {
        playedTime = SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].playedTime;
    }

    private void Update()
    {
        // Time is not counted in the end, text or upgrade states; pause, map and dead still count.
        if (gameState != GameState.end && gameState != GameState.text && gameState != GameState.upgrade) {
            playedTime += Time.deltaTime;
        }
        
    }
}
