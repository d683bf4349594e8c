/*
 * Sets up UI navigation input. When the circle-button setting is active, Start swaps the submit
 * and cancel buttons on the input module. The static SelectButton lets any code force a button to
 * become the selected UI element.
 */
using UnityEngine;
using UnityEngine.UI;
using Rewired.Integration.UnityUI;
using Rewired;
using UnityEngine.EventSystems;

public class TurnOffTouch : MonoBehaviour
{
    GameObject selectedObj;
    // Use this for initialization
    void Start ()
	{
        selectedObj = EventSystem.current.currentSelectedGameObject;
        if (DetectEnterButton.useCircleButton())
        {
            // Submit and cancel are swapped onto the B and A buttons.
            GetComponent<RewiredStandaloneInputModule>().submitButton = "B";
            GetComponent<RewiredStandaloneInputModule>().cancelButton = "A";
        }
    }
    static AxisEventData GetAxisEventData(MoveDirection dir)
    {
        return new AxisEventData(EventSystem.current)
        {
          moveDir = dir  
        };

    }
    static GameObject _auxObj = null;

    public static void SelectButton(Button selected)
    {
        if (EventSystem.current == null)
        {
            Debug.Log("EventSystem.current = null");
            return;
        }
        // Selecting _auxObj first clears the current selection, so reselecting an already-selected
        // button still counts as a change and its select events fire.
        EventSystem.current.SetSelectedGameObject(_auxObj, new BaseEventData(EventSystem.current));       
        EventSystem.current.SetSelectedGameObject(selected.gameObject, new BaseEventData(EventSystem.current));
        selected.Select();
    }
    // Update is called once per frame
    void Update ()
	{
    }
}
