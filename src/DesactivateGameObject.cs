/*
 * Deactivates its own GameObject during Awake when desactivateIfPC is set.
 */
using UnityEngine;
using Spine.Unity;

public class DesactivateGameObject : MonoBehaviour {
  public bool desactivateIfPC;
  public bool desactivateIfPS4;
  public bool desactivateIfPSVita;
  public bool desactivateIfXboxOne;
  public bool desactivateIfSwitch;

  void Awake() {
    if (desactivateIfPC) {
      this.gameObject.SetActive(false);
    }
  }
}
