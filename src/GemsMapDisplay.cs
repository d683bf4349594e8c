/*
 * Shows the five map icons for gems firstGemId to firstGemId + 4 as collected or not in the
 * current slot.
 */
using UnityEngine;

public class GemsMapDisplay : MonoBehaviour
{
    public int firstGemId;
    public GameObject[] gemsPics;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void updateGemsDisplay()
    {
        for (int i = firstGemId; i < firstGemId + 5; i++) {
            // The icon index wraps modulo 5, so firstGemId 10 maps gems 10–14 to icons 0–4.
            int id = i % 5;
            if (SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].gems[i]) {
                gemsPics[id].SetActive(true);
            } else {
                gemsPics[id].SetActive(false);
            }
        }
    }
}
