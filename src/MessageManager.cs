using UnityEngine;

public class MessageManager : MonoBehaviour
{
    public string[] messagesKeys;
    public string[] messages;
    public string message;

    public float displayTime = 5f;
    public bool pause;
    public int displayForPower = (int)powerId.nothing;
    public int id = 99;
    private bool isAlreadyDisplay;

    /// <summary>
    /// Shows a tutorial message at most once per slot when id is not 99, and only once at a time
    /// per object until removeMessage runs.
    /// </summary>
    public void displayMessage()
    {
        //secure not already seen
        if (id != 99
        && SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].messages[id])
            return;

        if (isAlreadyDisplay)
            return;

        // check with powers
        if (displayForPower != (int)powerId.nothing)
        {
            // show message only if player can jump
            if (displayForPower == (int)powerId.enableJumping)
            {
                if (!PlayerController.instance.jumpingAllowed)
                    return;
            }

            // show message only if player has the power
            else if (!SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].powers[displayForPower])
                return;
        }

        // Achievements - thanks you game
        if (id == (int)messageId.see)
        {
            if (!PlayerController.instance.jumpingAllowed
            || SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].gemsCount > 0
            || SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].powers[(int)powerId.Gravity]
            || SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].powers[(int)powerId.Dash])
                return;
            TrophiesAchievementsManager.instance.unlockTrophiesAchievements((int)trophyId.PacifistIntro);
        }

        // Achievements - only one faq
        if (id == (int)messageId.thanks && SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].gemsCount < 100)
            return;
        // Achievements - gems are worth it
        if (id == (int)messageId.gem)
        {
            if (SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].death > 0
            || SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].powers[(int)powerId.Gravity]
            || SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].powers[(int)powerId.Dash])
                return;
            TrophiesAchievementsManager.instance.unlockTrophiesAchievements((int)trophyId.GemsAreWorthIt);
        }
        if (id == (int)messageId.gemLastLevel && 
            (SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].death < 2 
            || SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].powers[(int)powerId.Gravity]
            || SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].powers[(int)powerId.Dash])
        ) return;

        // Achievements - two kings
        if ((id == (int)messageId.layStone || id == (int)messageId.feather) && 
        (SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].powers[(int)powerId.SlowJump]
        || SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].powers[3]))
            return;

        if (id == (int)messageId.feather) // two kings (feather)
            TrophiesAchievementsManager.instance.unlockTrophiesAchievements((int)trophyId.TwoKings);

        // Achievements - left off
        if (id == (int)messageId.delete && SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].gemsCount >= 10)
            return;
        // BestDamn LastLevel - left off
        if (id == (int)messageId.theEnd)
        {
            // Need not to have look to the words of that idyot
            if (SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].powers[(int)powerId.MaxHighJump]
            || SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].powers[(int)powerId.Punch])
                return;
            TrophiesAchievementsManager.instance.unlockTrophiesAchievements((int)trophyId.BestDamnLastLevel);
        }
        if (id == (int)messageId.retry && !SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].newgameplus)
            return;

        // Activate Control tutorial
        if(id == (int)messageId.control && SaveManager.instance.demo == true)
            playerCollision.instance.jumpingAllowed();
        
        // Set before sending so repeated triggers during displayTime are ignored.
        isAlreadyDisplay = true;

        // construct and send message to UI
        if(messagesKeys.Length > 0)
        {
            messages = new string[messagesKeys.Length];
            for(int i = 0; i < messagesKeys.Length; i ++)
            {
                string m = messagesKeys[i];

                // Replaces every percent sign in a key with PC before lookup.
                m = m.Replace("%", "PC");

                messages[i] = LocalizationManager.instance.GetLocalizedValue(m);
            }
        }

        // Messages set in the inspector are sent as they are when messagesKeys is empty.
        bool done = UIGameManager.instance.addMessage(messages, displayTime, pause);

        // The flag is set only if the message was accepted, so a refused message is tried again.
        if(id != 99 && done)
            SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].messages[id] = true;
        
        // Allows showing again after displayTime, unless the saved per-slot flag blocks it.
        Invoke("removeMessage", displayTime);
    }
    public void removeMessage()
    {
        isAlreadyDisplay = false;
    }
}

/// <summary>
/// Indices into the slot's powers; the pairs 0-1, 2-3 and 4-5 are each one pickup's choice.
/// </summary>
public enum powerId
{
    Gravity = 0,
    Dash = 1,
    SlowJump = 2,
    MaxHighJump = 4,
    Punch = 5,
    enableJumping = 98,
    nothing = 99
}

/// <summary>
/// Indices into the slot's messages; 14, 31 and 82 to 85 are used as literals elsewhere.
/// </summary>
public enum messageId
{
    NotEnoughPowerGauge = 84,
    see = 88,
    thanks = 89,
    gem = 90,
    gemLastLevel = 91,
    layStone = 92,
    feather = 93,
    delete = 94,
    theEnd = 95,
    retry = 96,
    control = 97
}

/// <summary>
/// Indices into the save's trophies; 0, 1, 2, 10, 11 and 16 to 19 are used as literals elsewhere.
/// </summary>
public enum trophyId
{
    PacifistIntro = 3,
    GemsAreWorthIt = 4,
    TwoKings = 5,
    BestDamnLastLevel = 6
}
