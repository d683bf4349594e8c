/*
 * Reacts to trigger contacts on the player by first sorting them by which player collider they
 * touch: ground, pre or body. Each group then branches on the other object's tag. The handlers
 * change shared state on PlayerController.instance and write into the current save slot through
 * SaveManager.instance. They also play particles, sound and vibration, and schedule level loads or
 * restarts with Invoke by method name. Trigger exits undo ladder, pass-through floor and
 * ghost-skin state once the object touches none of the player's colliders. goalMessage keeps the
 * exit goal text from repeating.
 */
using UnityEngine;

public class playerCollision : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start, so other scripts reading it earlier see null; if several instances exist,
    /// the last one started wins.
    /// </summary>
    public static playerCollision instance;
    /// <summary>
    /// minimizerCollider is only checked on trigger exit; the other three decide which handler
    /// group runs on enter.
    /// </summary>
    public Collider2D minimizerCollider, groundCollider, preCollider, bodyCollider;

    /// <summary>
    /// Set once an exit message or the end UI is shown; only removeMessage clears it again, 15
    /// seconds after the message branches.
    /// </summary>
    public bool goalMessage = false;

    void Start()
    {
        instance = this;
        goalMessage = false;
    }

    void Update()
    {
        
    }


    //Collisions
    private void OnTriggerEnter2D(Collider2D col)
    {
        // The three checks are independent, so an object touching several player colliders runs
        // each matching handler, in the order ground, pre, body.
        if(col.IsTouching(groundCollider))
        {
            groundCollisions(col);
        }
        if(col.IsTouching(preCollider))
        {
            preCollisions(col);
        }
        if(col.IsTouching(bodyCollider))
        {
            bodyCollisions(col);
        }
    }
    private void groundCollisions(Collider2D col)
    {
        // The tag string "Lader" must match the scene tag exactly; the ladder object is stored so
        // PlayerController can use it while isOnLadder is true.
        if(col.gameObject.CompareTag("Lader"))
        {
            PlayerController.instance.isOnLadder = true;
            PlayerController.instance.ladder = col.gameObject;
        }
        else if(col.gameObject.CompareTag("PassTroughFloor") || col.gameObject.CompareTag("LadderGround"))
        {
            // Only one pass-through floor is tracked at a time: moving onto a different one
            // re-enables the old one and makes it solid again, while re-entering the tracked one
            // changes nothing.
            if(PlayerController.instance.groundPassTrough != null && PlayerController.instance.groundPassTrough != col)
            {
                PlayerController.instance.groundPassTrough.enabled = true;
                PlayerController.instance.groundPassTrough.isTrigger = false;
            }
            PlayerController.instance.groundPassTrough = col;
        }
    }
    private void preCollisions(Collider2D col)
    {
        if(col.gameObject.CompareTag("PassTroughFloor"))
        {
            // The floor's effector acts on this collider only while the pass-through power is
            // owned.
            col.usedByEffector = PlayerController.instance.passTroughAllowed;
            if(PlayerController.instance.isJumping)
            {
                // Effects fire only while rising, only if clip 2 is not already playing (so
                // repeated contacts don't stack the sound), and only when the level has not
                // disabled pass-through floors.
                if(PlayerController.instance.rb.velocity.y > 0 && !PlayerController.instance.sfx.isPlayingSame(2) && !LevelManager.instance.disablePassTroughFloor)
                {
                    if(PlayerController.instance.passTroughAllowed)
                    {
                        GameObject particle = Instantiate(PlayerController.instance.particles[2], col.transform);
                        Destroy(particle, 1f);

                        PlayerController.instance.sfx.playClip(2);
                        VibrationManager.instance.vibration(0.1f, 0.4f, 0.2f, 0.2f);
                    }
                    else if(!SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].messages[82] && UIGameManager.instance.addMessage(LocalizationManager.instance.GetLocalizedValue("Power2"), 5f, true))
                    {
                        SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].messages[82] = true;
                    }
                }
            }
        }
        else if(col.gameObject.CompareTag("LadderGround"))
        {
            // LadderGround is made solid as soon as the pre collider reaches it.
            col.isTrigger = false;
        }
        else if(col.gameObject.CompareTag("DestructibleWall") && !LevelManager.instance.disablePassTroughDoor)
        {
            if(PlayerController.instance.passDoorsAllowed)
            {    
                // The wall becomes passable only when it also touches the body collider; the Ghost
                // skin stays until CollisionsExit restores Base under the same conditions.
                if(Physics2D.IsTouching(col, bodyCollider))
                {
                    col.isTrigger = true;
                    PlayerController.instance.skeleton.SetSkin("Ghost");

                    GameObject particle = Instantiate(PlayerController.instance.particles[3], col.transform);
                    Destroy(particle, 1f);

                    PlayerController.instance.sfx.playClip(3);
                    VibrationManager.instance.vibration(0.1f, 0.4f, 0.2f, 0.2f);
                }
            }
            else if(!SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].messages[83] && UIGameManager.instance.addMessage(LocalizationManager.instance.GetLocalizedValue("Power3"), 5f, true))
            {
                SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].messages[83] = true;
            }
        }
        else if(col.gameObject.CompareTag("Teleport") && PlayerController.instance.teleportAllowed && !LevelManager.instance.disableTeleport)
        {
            // Only a solid teleport collider is disabled; one that is already a trigger is left as
            // it is.
            if(col.isTrigger == false)
            {
                col.enabled = false;
            }
        }
        else if(col.gameObject.CompareTag("End"))
        {
            // Invoke finds the method by name, so renaming restart breaks this call without a
            // compile error.
            Invoke("restart", 0.5f);
        }
    }
    private void setPlayerBaseSkin()
    {
        PlayerController.instance.skeleton.SetSkin("Base");
    }
    private void bodyCollisions(Collider2D col)
    {
        if(col.gameObject.CompareTag("Gems"))
        {
            // The gem's id is marked in the slot and the count raised, and disabling the collider
            // stops the same gem from counting twice; checkGems and checkDoubleGems run after the
            // count changes.
            GemsManager collect = col.GetComponent<GemsManager>();
            collect.displaySprite(false);
            SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].gems[collect.id] = true;
            SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].gemsCount++;
            SaveManager.instance.checkGems();
            col.enabled = false;
            GameObject particle = Instantiate(PlayerController.instance.particles[7], col.transform);
            Destroy(particle, 1f);

            PlayerController.instance.sfx.playClip(7);
            VibrationManager.instance.vibration(0.2f, 0.3f, 0.1f, 0.1f);

            UIGameManager.instance.updateGemsDisplay();
            SaveManager.instance.checkDoubleGems();

            //Messages
            if(!SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].newgameplus && SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].gemsCount == GameManager.instance.gemsCount)
            {
                UIGameManager.instance.addMessage(LocalizationManager.instance.GetLocalizedValue("Story32"), 5f, true);
            }
            else if(SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].newgameplus && SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].gemsCount == GameManager.instance.gemsCountNG)
            {
                UIGameManager.instance.addMessage(LocalizationManager.instance.GetLocalizedValue("Story33"), 5f, true);
            }
        }
        else if(col.gameObject.CompareTag("Battery"))
        {
            // The slot's level name and spawn position are set to the boss level before
            // save(false), then movement stops and the level loads 0.75 seconds later through
            // loadNewLevel.
            RepairMaterialsManager collect = col.GetComponent<RepairMaterialsManager>();
            collect.displaySprite(false);
            SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].repairMat[collect.id] = true;
            SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].repairMatCount++;
            col.enabled = false;
            PlayerController.instance.sfx.playClip(7);
            VibrationManager.instance.vibration(0.2f, 0.3f, 0.1f, 0.1f);
            SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].levelName = collect.bossLevelName;
            SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].positionIdInLevel = collect.positionIdInLevelToLoad;
            save(false);
            PlayerController.instance.movingAllowed = false;
            BlitTest.instance.matUse = 1;
            Invoke("loadNewLevel",0.75f);
        }
        else if(col.gameObject.CompareTag("Powers"))
        {
            PowersManager collect = col.GetComponent<PowersManager>();
            // Only the spawn position is stored here, with no save; disabling the collider makes
            // the choice appear once.
            UIGameManager.instance.displayChoice(collect.id, collect);
            SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].positionIdInLevel = collect.positionIdInLevelToLoad;
            col.enabled = false;
        }
        else if(col.gameObject.CompareTag("MovingAllowed"))
        {
            // Gravity returns to savedGravity and the parachute is hidden; the slot flag is set
            // but not saved at this point.
            PlayerController.instance.movingAllowed = true;
            PlayerController.instance.rb.gravityScale = PlayerController.instance.savedGravity;
            PlayerController.instance.parachute.SetActive(false);
            SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].movingAllowed = true;
        }
        else if(col.gameObject.CompareTag("JumpingAllowed"))
        {
            // The pickup's sprite is hidden, then jumpingAllowed grants the jump and resets the
            // skin.
            CollectableManager collect = col.GetComponent<RepairMaterialsManager>();
            collect.displaySprite(false);
            jumpingAllowed();
        }
        else if(col.gameObject.CompareTag("Detector"))
        {
            // Detector and Map pickups set their slot flag and save at once.
            SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].displayDetector = true;
            UIGameManager.instance.gemsPicsHeader.SetActive(true);
            save(false);
        }
        else if(col.gameObject.CompareTag("Map"))
        {
            SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].mapAllowed = true;
            save(false);
        }
        else if(col.gameObject.CompareTag("LevelLoader"))
        {
            LevelLoaderTriggerManager loader = col.GetComponentInParent<LevelLoaderTriggerManager>();
            
            // There are three cases. A real name stores level and position, saves and loads that
            // level. "/" stores and saves only the position, with no load. An empty name does
            // nothing.
            if(loader.LevelToLoadName != "/" && loader.LevelToLoadName != string.Empty)
            {
                SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].levelName = loader.LevelToLoadName;
                SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].positionIdInLevel = loader.positionIdInLevelToLoad;
                save(false);
                SaveManager.instance.loadNewLevel();
            }
            else if(loader.LevelToLoadName != string.Empty)
            {
                SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].positionIdInLevel = loader.positionIdInLevelToLoad;
                save(false);
                
            }
        }
        else if(col.gameObject.CompareTag("Message"))
        {
            // The MessageManager is looked up on the collider's object or its parents, so message
            // triggers can be child colliders.
            MessageManager message = col.GetComponentInParent<MessageManager>();
            message.displayMessage();
        }
        else if(col.gameObject.CompareTag("Exit"))
        {
            exitCollision();
        }
        else if((col.gameObject.CompareTag("Spikes") || col.gameObject.CompareTag("Saw")) && GameManager.instance.gameState != GameManager.GameState.dead && !SaveManager.instance.invincible)
        {
            GameManager.instance.gameState = GameManager.GameState.dead;
            // The death is saved before anything else, and the reload follows one second later.
            save(true);
            PlayerController.instance.movingAllowed = false;
            PlayerController.instance.jumpingAllowed = false;

            PlayerController.instance.rb.velocity = Vector2.zero;
            // Velocity is cleared and gravity set to 2 so the body drops; the second animation
            // branch sets gravity back to 0.
            PlayerController.instance.rb.gravityScale = 2f;

            GameObject particle = Instantiate(PlayerController.instance.particles[9], PlayerController.instance.transform);
            Destroy(particle, 1f);
            PlayerController.instance.sfx.playClip(9);
            
            // && binds before ||, so the first death animation plays when grounded, or when the
            // hazard is spikes with rotation.z equal to 0, meaning spikes not turned about the z
            // axis.
            if(PlayerController.instance.isGrounded || col.gameObject.CompareTag("Spikes") && col.gameObject.transform.rotation.z == 0)
            {
                PlayerController.instance.newAnimation(PlayerController.instance.animationDeath);
            }
            else
            {
                PlayerController.instance.newAnimation(PlayerController.instance.animationDeath2);
                PlayerController.instance.rb.gravityScale = 0;
            }
            // Every player light is switched off on death.
            for(int i = 0; i < PlayerController.instance.Lights.Length; i++)
            {
                PlayerController.instance.Lights[i].SetActive(false);
            }
            if(GameManager.instance.gameState == GameManager.GameState.map)
            {
                UIGameManager.instance.hideMap();
            }
            VibrationManager.instance.vibration(0.8f, 0.8f, 0.5f, 0.5f);
            // reloadLevel is called by name through Invoke.
            Invoke("reloadLevel", 1f);
        }
    }
    public void removeMessage()
    {
        goalMessage = false;
    }

    private void OnTriggerExit2D(Collider2D col)
    {
        // An exit counts only once the object touches none of the three player colliders, so
        // leaving one while still touching another changes nothing; both checks test the same
        // three colliders, so both exit handlers run together.
        if(!col.IsTouching(minimizerCollider) && !col.IsTouching(groundCollider) && !col.IsTouching(bodyCollider))
        {
            CollisionsExit(col);
        }
        if(!col.IsTouching(minimizerCollider) && !col.IsTouching(bodyCollider) && !col.IsTouching(groundCollider))
        {
            groundCollisionsExit(col);
        }

    }

    //Collisions exit
    private void CollisionsExit(Collider2D col)
    {
        // Base skin returns only under the same conditions that set Ghost on entry.
        if(col.gameObject.CompareTag("DestructibleWall") && !LevelManager.instance.disablePassTroughDoor && PlayerController.instance.passDoorsAllowed)
        {
            setPlayerBaseSkin();
        }
    }
    private void groundCollisionsExit(Collider2D col)
    {
        if(col.gameObject.CompareTag("Lader"))
        {
            // isOnLadder is cleared before releaseLadder is called.
            PlayerController.instance.isOnLadder = false;
            PlayerController.instance.releaseLadder();
        }
        else if(col.gameObject.CompareTag("PassTroughFloor") || col.gameObject.CompareTag("LadderGround"))
        {
            // The tracked floor is forgotten only while it is solid; one that is still a trigger
            // stays tracked, and the next floor entered re-enables it.
            if(PlayerController.instance.groundPassTrough == col && !col.isTrigger)
            {
                PlayerController.instance.groundPassTrough = null;
            }
        }
    }


    //Save
    private void save(bool dead = false)
    {
        SaveManager.instance.save(dead);
    }


    void reloadLevel()
    {
        SaveManager.instance.loadNewLevel();
    }
    void restart()
    {
        UIGameManager.instance.restart();
    }

    /// <summary>
    /// Public so other scripts can grant jumping; the slot flag is set without saving.
    /// </summary>
    public void jumpingAllowed()
    {
        PlayerController.instance.jumpingAllowed = true;
        PlayerController.instance.skeleton.SetSkin("Base");
        SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].jumpingAllowed = true;
    }

    //Exit collision
    void exitCollision()
    {
        // There are four cases. A normal game with repairMat[0] and at least gemsCount gems shows
        // the end UI. A normal game where jumping is allowed shows the goal text instead. New game
        // plus does the same with gemsCountNG. A normal game without jumping shows nothing.
        if(!SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].newgameplus && SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].repairMat[0] && SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].gemsCount >= GameManager.instance.gemsCount)
        {
            if(!goalMessage)
            {
                UIGameManager.instance.displayUIEnd();
                goalMessage = true;
            }
        }
        else if(!SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].newgameplus && PlayerController.instance.jumpingAllowed)
        {
            if(!goalMessage)
            {
                string tmp = LocalizationManager.instance.GetLocalizedValue("Story97a");
                // Each % in the text becomes the required gem count, so with gemsCount 30 a "%"
                // reads "30".
                tmp = tmp.Replace("%", GameManager.instance.gemsCount.ToString());
                UIGameManager.instance.addMessage(tmp, 5f, false);
                goalMessage = true;
                // The end UI branches leave goalMessage set, but these message branches clear it
                // after 15 seconds so the text can show again.
                Invoke("removeMessage",15);
            }
        }
        else if(SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].newgameplus && SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].repairMat[0] && SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].gemsCount >= GameManager.instance.gemsCountNG)
        {
            if(!goalMessage)
            {
                UIGameManager.instance.displayUIEnd();
                goalMessage = true;
            }
        }
        else if(SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].newgameplus)
        {
            if(!goalMessage)
            {
                string tmp = LocalizationManager.instance.GetLocalizedValue("Story97a");
                // Same substitution, using the new game plus total.
                tmp = tmp.Replace("%", GameManager.instance.gemsCountNG.ToString());
                UIGameManager.instance.addMessage(tmp, 5f, false);
                goalMessage = true;
                Invoke("removeMessage",15);
            }
        }
    }
    void loadNewLevel()
    {
        SaveManager.instance.loadNewLevel();
    }
}
