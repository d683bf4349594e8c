/*
 * Trigger zone that shrinks the player while inside it and restores full size on leaving, reacting
 * only to a collider tagged PlayerMinimizer. When shrinking succeeds, the player is shifted 0.2
 * towards the zone's x and, on low zones, snapped to the zone's y. On leaving while moving
 * sideways, the player is shifted 0.15 away from the zone's x. When minimizing is not allowed, it
 * shows a one-time message per slot instead.
 */
using UnityEngine;

public class MinimizerManager : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.gameObject.CompareTag("PlayerMinimizer"))
        {
            if(PlayerController.instance.minimizeAllowed && !LevelManager.instance.disableMinimize)
            {
                if(PlayerController.instance.minimizeMaximize(new Vector3(0.65f, 0.65f, 0.83f)))
                {
                    Vector3 newPos = PlayerController.instance.transform.localPosition;
                    // Shifts the shrunken player 0.2 towards the zone's side, so the smaller body
                    // is carried inside it.
                    if (transform.position.x > newPos.x)
                        newPos.x += .2f;
                    else newPos.x -= .2f;

                    // vertical option for big slope
                    if(col.transform.localScale.y < 2)
                        newPos.y = col.transform.position.y;
                        
                    PlayerController.instance.transform.localPosition = newPos;
                }
            }
            else if(!LevelManager.instance.disableMinimize
            && !SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].messages[(int)messageId.NotEnoughPowerGauge]
            && UIGameManager.instance.addMessage(LocalizationManager.instance.GetLocalizedValue("Power4"), 5f, true))
                SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].messages[(int)messageId.NotEnoughPowerGauge] = true;
        }
    }
    private void OnTriggerExit2D(Collider2D col)
    {
        if (col.gameObject.CompareTag("PlayerMinimizer"))
        {
            if(PlayerController.instance.minimizeAllowed && !LevelManager.instance.disableMinimize)
            {
                // Restores scale 1; the 0.15 push away from the zone applies only while the player
                // moves horizontally.
                if (PlayerController.instance.minimizeMaximize(new Vector3(1f, 1f, 1f)))
                    if (PlayerController.instance.rb.velocity.x != 0)
                    {
                        Vector3 newPos = PlayerController.instance.transform.localPosition;
                        if (transform.position.x > newPos.x)
                            newPos.x -= .15f;
                        else newPos.x += .15f;

                        PlayerController.instance.transform.localPosition = newPos;
                    }
            }
        }
    }
}
