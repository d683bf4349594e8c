/*
 * Moves the player between paired trigger zones. On entry, the player is placed beside the linked
 * zone and pushed along that zone's exit direction. The destination is disabled for 0.1 s so the
 * arrival doesn't send the player straight back. When teleporting is blocked only by the player, a
 * one-time hint is shown instead.
 */
using UnityEngine;

using Spine.Unity;
using Spine;

public class TeleportManager : MonoBehaviour
{
	public TeleportManager linkedTeleport;
	bool active;

	SkeletonAnimation skeletonAnimation;
	Spine.AnimationState spineAnimationState;

	[Range(-1f, 1f)]
	public float exitDirection = 1;

	void Awake()
	{
		active = true;
		getSpineAnimation();
	}

	void getSpineAnimation()
	{
		skeletonAnimation = GetComponentInChildren<SkeletonAnimation> ();
		spineAnimationState = skeletonAnimation.AnimationState;
	}

	void Update () {
		
	}

	private void OnDrawGizmos()
	{
		if (exitDirection > 0) {
			Gizmos.color = Color.blue;
			Gizmos.DrawLine (transform.position, linkedTeleport.transform.position + Vector3.up);
		} else {
			Gizmos.color = Color.green;
			Gizmos.DrawLine (transform.position, linkedTeleport.transform.position + Vector3.up);
		}

	}

	void OnTriggerEnter2D(Collider2D col)
	{
		if (col.gameObject.CompareTag ("Player") && PlayerController.instance.teleportAllowed && !LevelManager.instance.disableTeleport && active)
		{
			Vector2 teleportPosition = linkedTeleport.transform.localPosition;

            // With exitDirection 1, the player lands 0.15 right of and 0.11 above the linked zone;
            // with -1, 0.15 left.
            teleportPosition.x += linkedTeleport.exitDirection * 0.15f;
			teleportPosition.y += 0.11f;

			PlayerController.instance.transform.localPosition = teleportPosition; 
			PlayerController.instance.moveForcedAfterTeleport (linkedTeleport.exitDirection);

			linkedTeleport.active = false; //so it doesn't get retriggered when player exits
			
			// reactivate re-enables the linked zone, which was switched off just above.
			Invoke ("reactivate", 0.1f);


			Destroy (Instantiate (PlayerController.instance.particles [5], linkedTeleport.transform), 1f);
			Destroy (Instantiate (PlayerController.instance.particles [5], transform), 1f);

            PlayerController.instance.sfx.playClip(4);
            VibrationManager.instance.vibration(0.1f, 0.4f, 0.3f, 0.3f);
        }
		else
		if (col.gameObject.CompareTag ("Player") && !LevelManager.instance.disableTeleport && active && !SaveManager.instance.saveState.slot [SaveManager.instance.saveState.currentSlot].messages [85])
		{
			if (UIGameManager.instance.addMessage (LocalizationManager.instance.GetLocalizedValue("Power5"), 5f, true)) {
				// The flag is set only when addMessage reports success, so a refused hint is
				// retried on a later entry.
				SaveManager.instance.saveState.slot [SaveManager.instance.saveState.currentSlot].messages [85] = true;
			}

		}
	}

	public void reactivate()
	{
		linkedTeleport.active = true;
	}
		
	public void activateAnim(string name)
	{
		// The lazy lookup covers calls that arrive before Awake has run.
		if (spineAnimationState == null)
		{
			getSpineAnimation ();
		}
		spineAnimationState.SetAnimation(0, name, true);
	}

}
