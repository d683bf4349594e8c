/*
 * Shows or hides a gem pickup based on the current save slot: a gem already collected is hidden
 * with its collider off, otherwise it stays collectable and starts its looping Spine animation.
 */
using UnityEngine;


using Spine.Unity;
using Spine;

public class GemsManager : CollectableManager {

    public bool[] powersNeeded;
    private SkeletonAnimation skeletonAnimation;
    private Spine.AnimationState spineAnimationState;
    void Start() {

        base.Start();

        skeletonAnimation = GetComponentInChildren<SkeletonAnimation>();
        spineAnimationState = skeletonAnimation.AnimationState;
        spineAnimationState.SetEmptyAnimation(0, 0);

        if (SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].gems[id]) {
            displaySprite(false);
            GetComponent<Collider2D>().enabled = false;
        } else {
            displaySprite(true);
            GetComponent<Collider2D>().enabled = true;
            // A random delay of 0 to 1 s keeps the gems from animating in step.
            Invoke("startAnim", Random.Range(0, 1f));
        }

    }

    void startAnim() {
        spineAnimationState.SetAnimation(0, "animation", true);
    }

}
