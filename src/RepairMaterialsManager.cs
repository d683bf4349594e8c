/*
 * Hides a repair-material pickup whose collected flag is set in the current save slot, and shows
 * it with its collider on otherwise.
 */
using UnityEngine;


public class RepairMaterialsManager : CollectableManager
{
    public string bossLevelName;
    public int positionIdInLevelToLoad;

    void Start()
    {
        base.Start();

        bool alreadyCollect = false;
        // Ids 0 to 2 index the slot's three repairMat flags. Any higher id uses jumpingAllowed as
        // its collected flag instead.
        if (id < 3)
        {
            alreadyCollect = SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].repairMat[this.id];
        }
        else
        {
            alreadyCollect = SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].jumpingAllowed;
        }

        if (alreadyCollect)
        {
            displaySprite(false);
            GetComponent<Collider2D>().enabled = false;
        }
        else
        {
            displaySprite(true);
            GetComponent<Collider2D>().enabled = true;
        }
    }
}
