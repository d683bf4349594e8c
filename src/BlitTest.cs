/*
 * Passes each rendered camera image through the material at index matUse, also in the editor; the
 * static instance lets other code reach it.
 */
using UnityEngine;

[ExecuteInEditMode]
public class BlitTest : MonoBehaviour {
    public static BlitTest instance;
    public Material[] mat;
    public int matUse;
    void Awake ()
	{
        instance = this;
    }
    void OnRenderImage(RenderTexture src, RenderTexture dest)
    {
        // matUse must be a valid index into mat or this call throws.
        Graphics.Blit(src, dest, mat[matUse]);
    }
}
