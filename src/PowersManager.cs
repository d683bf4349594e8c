/*
 * Shows a power pickup either closed or already opened, depending on the current save slot. After
 * CollectableManager's Start, every instance starts visible, collidable and idling. It switches to
 * the open state only when the slot's two power flags for its id allow it. setOpen puts it in the
 * open state directly, with the Open animation looping.
 */
using UnityEngine;
using Spine;
using Spine.Unity;

public class PowersManager : CollectableManager
{
    public int positionIdInLevelToLoad;

    SkeletonAnimation skeletonAnimation;
    Spine.AnimationState spineAnimationState;

    void Start()
    {
        base.Start();

        skeletonAnimation = GetComponentInChildren<SkeletonAnimation>();
        spineAnimationState = skeletonAnimation.AnimationState;
        spineAnimationState.SetEmptyAnimation(0, 0f);

        displaySprite(true);
        GetComponent<Collider2D>().enabled = true;

        spineAnimationState.SetAnimation(0, "Idle", true);

        // Each id owns two flags, powers[id*2] and powers[id*2+1]; for example id 1 reads indexes
        // 2 and 3. With the six flags a new Slot allocates, ids 0 to 2 fit. If neither flag is set
        // the pickup stays closed. In new game plus both flags must be set, while a normal game
        // opens it when either one is.
        if (SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].powers[(id * 2)] == false && SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].powers[(id * 2) + 1] == false)
        {
            return;
        }
        else if (SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].newgameplus == true)
        {
            if(SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].powers[(id * 2)] == false || SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].powers[(id * 2) + 1] == false)
            {
                return;
            }
        }

        displaySprite(false);
        GetComponent<Collider2D>().enabled = false;

        // Open plays once here, whereas setOpen loops it.
        spineAnimationState.SetAnimation(0, "Open", false);
    }

    public void setOpen()
    {
        displaySprite(false);
        GetComponent<Collider2D>().enabled = false;

        spineAnimationState.SetAnimation(0, "Open", true);
    }
}
