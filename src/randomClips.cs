/*
 * A serializable wrapper for an array of audio clips, editable as a nested field in the inspector.
 */
using UnityEngine;

[System.Serializable]
public class randomClips
{
    public AudioClip[] clips;
}
