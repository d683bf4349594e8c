/*
 * Component holding a player index that starts at -1.
 */
using Rewired;
using UnityEngine;

public class SonyGamePad : MonoBehaviour {

    public int playerId = -1;
}
