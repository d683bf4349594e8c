/*
 * Builds the level's platform tiling and runs the per-level setup. Awake collects platform
 * renderers, teleports and saws, places each platform in a 55 by 45 grid keyed by its shifted
 * position, then picks each platform's sprite from which of its four sides face an empty cell.
 * Start applies the player's pass-through permission to tagged floors and runs Istart. Istart
 * waits for localization, fills the area-name texts, records the visit in the current save slot,
 * sets teleport animations and fades one area-name text in and out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelManager : MonoBehaviour {
	/// <summary>
	/// Assigned in Awake, so the last LevelManager to wake is the one other scripts reach.
	/// </summary>
	public static LevelManager instance;

	public string aeraName;
	public int levelId;
	public bool disableDoubleJump;
	public bool disableDash;
	public bool disablePassTroughFloor;
	public bool disablePassTroughDoor;
	public bool disableMinimize;
	public bool disableTeleport;
	public bool disableDoubleJumpDashMusic;
	public bool disablePassTroughFloorDoorMusic;
	public bool disableMinimizeTeleportMusic;

	public LevelLoaderTriggerManager[] levelLoaderTrigger;

	//mapping
	public GameObject platformsHeader;
	public GameObject teleportHeader;

	public Sprite[] spriteEmpty;
	public Sprite[] spriteFull;
	public Sprite[] spriteUp;
	public Sprite[] spriteDown;
	public Sprite[] spriteLeft;
	public Sprite[] spriteRight;

	public Sprite[] spriteNoUp;
	public Sprite[] spriteNoDown;
	public Sprite[] spriteNoLeft;
	public Sprite[] spriteNoRight;

	public Sprite[] spriteUpLeft;
	public Sprite[] spriteUpRight;
	public Sprite[] spriteDownLeft;
	public Sprite[] spriteDownRight;

	public Sprite[] spriteUpDown;
	public Sprite[] spriteLeftRight;

	/// <summary>
	/// Starts empty so the tiling loops in Awake run zero times when platformsHeader is unset.
	/// </summary>
	private SpriteRenderer[] platormsList = new SpriteRenderer[0];
	private GameObject[,] gameobjectGrid;

	private TeleportManager[] teleportList;

	public SawManager[] saws;

	SpriteRenderer p;
	TeleportManager t;
	float x;
	float y;
	bool up;
	bool down;
	bool left;
	bool right;

	void Awake() {
		instance = this;

		if (platformsHeader != null) {
			platormsList = platformsHeader.GetComponentsInChildren<SpriteRenderer>();
		}
		if (teleportHeader != null) {
			teleportList = teleportHeader.GetComponentsInChildren<TeleportManager>();
		}
		else {
			teleportList = GetComponentsInChildren<TeleportManager>();
		}

		saws = GetComponentsInChildren<SawManager>();

		// Cells are indexed by world position plus 25 on x and 16 on y, so a platform at (-3, 4)
		// lands in cell (22, 20). Every platform must be placed before any neighbour test runs,
		// which is why placement and sprite choice are two separate passes.
		gameobjectGrid = new GameObject[55, 45];

		for (int i = 0; i < platormsList.Length; i++) {
			p = platormsList[i];
			x = p.transform.position.x + 25;
			y = p.transform.position.y + 16;
			// Positions are truncated to int, and a later platform in the same cell replaces an
			// earlier one.
			gameobjectGrid[(int)x, (int)y] = p.gameObject;
		}
		for (int i = 0; i < platormsList.Length; i++) {
			p = platormsList[i];
			x = p.transform.position.x + 25;
			y = p.transform.position.y + 16;
				
			// Each flag is true when that side is exposed, meaning no platform occupies the
			// adjacent cell.
			up = !hasNeighbor(x, y + 1);
			down = !hasNeighbor(x, y - 1);
			left = !hasNeighbor(x - 1, y);
			right = !hasNeighbor(x + 1, y);

			// For cell (22, 20) with i = 0 the seed is 22*20 + 0 + 22 + 20 = 482, taken modulo the
			// chosen array's length, so nearby tiles tend to get different variants.
			changeSprite(p, (int)(x * y + i + x + y), up, down, left, right);
		}
	}

	/// <summary>
	/// Cells with x outside 2..51 or y outside 3..42 count as occupied, so sides facing the grid
	/// border are drawn as covered.
	/// </summary>
	private bool hasNeighbor(float x, float y) {
		if (x < 2 || x >= 52) {
			return true;
		}
		else if (y < 3 || y >= 43) {
			return true;
		}
		else if (gameobjectGrid[(int)x, (int)y] == null) {
			return false;
		}
		else {
			return true;
		}
	}

	/// <summary>
	/// The sixteen conditions cover each combination of the four exposure flags exactly once, so
	/// one array is used per call, and each array needs at least one sprite or the modulo divides
	/// by zero. spriteNoUp means every side but the top is exposed; spriteUpDown means only the top
	/// and bottom are.
	/// </summary>
	private void changeSprite(SpriteRenderer sr, int xy, bool up, bool down, bool left, bool right) {
		if (!up && !down && !left && !right) {
			sr.sprite = spriteEmpty[xy % spriteEmpty.Length];
		}
		if (up && down && left && right) {
			sr.sprite = spriteFull[xy % spriteFull.Length];
		}
		if (up && !down && !left && !right) {
			sr.sprite = spriteUp[xy % spriteUp.Length];
		}
		if (!up && down && !left && !right) {
			sr.sprite = spriteDown[xy % spriteDown.Length];
		}
		if (!up && !down && left && !right) {
			sr.sprite = spriteLeft[xy % spriteLeft.Length];
		}
		if (!up && !down && !left && right) {
			sr.sprite = spriteRight[xy % spriteRight.Length];
		}

		if (!up && down && left && right) {
			sr.sprite = spriteNoUp[xy % spriteNoUp.Length];
		}
		if (up && !down && left && right) {
			sr.sprite = spriteNoDown[xy % spriteNoDown.Length];
		}
		if (up && down && !left && right) {
			sr.sprite = spriteNoLeft[xy % spriteNoLeft.Length];
		}
		if (up && down && left && !right) {
			sr.sprite = spriteNoRight[xy % spriteNoRight.Length];
		}

		if (up && !down && left && !right) {
			sr.sprite = spriteUpLeft[xy % spriteUpLeft.Length];
		}
		if (up && !down && !left && right) {
			sr.sprite = spriteUpRight[xy % spriteUpRight.Length];
		}
		if (!up && down && left && !right) {
			sr.sprite = spriteDownLeft[xy % spriteDownLeft.Length];
		}
		if (!up && down && !left && right) {
			sr.sprite = spriteDownRight[xy % spriteDownRight.Length];
		}

		if (up && down && !left && !right) {
			sr.sprite = spriteUpDown[xy % spriteUpDown.Length];
		}
		if (!up && !down && left && right) {
			sr.sprite = spriteLeftRight[xy % spriteLeftRight.Length];
		}

		// Each platform must carry at least three BoxCollider2D components; the second and third
		// are switched off.
		sr.gameObject.GetComponents<BoxCollider2D>()[1].enabled = false;
		sr.gameObject.GetComponents<BoxCollider2D>()[2].enabled = false;
	}

	void Start() {
		StartCoroutine("Istart");
		updatePassThroughFloor();
		MusicManager.instance.setVolume(false);
	}

	IEnumerator Istart() {
		// Only entry 1 of areaNameText fades, and it is made transparent before the first yield so
		// it is hidden from the start.
		Color initialColor = UIGameManager.instance.areaNameText[1].color;
		Color targetColor = initialColor;
		targetColor.a = 0;
		UIGameManager.instance.areaNameText[1].color = targetColor;

		while (!LocalizationManager.instance.GetIsReady()) {
			yield return null;
		}

		// The name is shown only when it is set and the current slot allows the map; otherwise
		// every area-name text is cleared but still gets the current font.
		if (aeraName != string.Empty && SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].mapAllowed) {
			for (int i = 0; i < UIGameManager.instance.areaNameText.Length; i++) {
				UIGameManager.instance.areaNameText[i].text = ">" + LocalizationManager.instance.GetLocalizedValue(aeraName).ToUpper();
				UIGameManager.instance.areaNameText[i].font = LocalizationManager.instance.getFont();
			}
		}
		else {
			for (int i = 0; i < UIGameManager.instance.areaNameText.Length; i++) {
				UIGameManager.instance.areaNameText[i].text = string.Empty;
				UIGameManager.instance.areaNameText[i].font = LocalizationManager.instance.getFont();
			}
		}

		// levelVisited is written only for ids below 24.
		if (levelId < 24) {
			SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].levelVisited[levelId] = true;
		}

		yield return new WaitForSeconds(0.1f);

		updateTeleport();

		// The fade runs whenever aeraName is set, even if the text was cleared above. Each phase
		// lasts one second of scaled time, and the exact end colour is assigned after each loop.
		if (aeraName != string.Empty) {
			float timeForMove = 1f;
			float dTime = 0f;

			float percent;
			while (dTime < timeForMove) {
				percent = dTime / timeForMove;

				UIGameManager.instance.areaNameText[1].color = Color.Lerp(
					targetColor,
					initialColor,
					percent
				);

				yield return null;

				dTime += Time.deltaTime;
			}

			UIGameManager.instance.areaNameText[1].color = initialColor;

			dTime = 0f;

			while (dTime < timeForMove) {
				percent = dTime / timeForMove;

				UIGameManager.instance.areaNameText[1].color = Color.Lerp(
					initialColor,
					targetColor,
					percent
				);

				yield return null;

				dTime += Time.deltaTime;
			}

			UIGameManager.instance.areaNameText[1].color = targetColor;
		}
	}

	/// <summary>
	/// The lookup runs on every call, so floors added under this object later are included. A
	/// tagged floor's BoxCollider2D uses the effector only while the player has pass-through
	/// permission.
	/// </summary>
	public void updatePassThroughFloor() {
		PlatformEffector2D[] passThroughList = GetComponentsInChildren<PlatformEffector2D>();
		for (int i = 0; i < passThroughList.Length; i++) {
			if (passThroughList[i].gameObject.CompareTag("PassTroughFloor")) {
				passThroughList[i].gameObject.GetComponent<BoxCollider2D>().usedByEffector = PlayerController.instance.passTroughAllowed;
			}
		}
	}

	/// <summary>
	/// Can be called again when the player's teleport permission changes, to switch every
	/// teleport's animation.
	/// </summary>
	public void updateTeleport() {
		for (int i = 0; i < teleportList.Length; i++) {
			t = teleportList[i];
			if (PlayerController.instance.teleportAllowed) {
				t.activateAnim("Active");
			}
			else {
				t.activateAnim("Inactive");
			}
		}
	}
}
