/*
 * Each frame, places the object between minPos and maxPos in proportion to where the main camera
 * sits inside the first rectangle of DeadzoneCamera.instance.limits.
 */
using UnityEngine;

public class ParallaxManager : MonoBehaviour
{
    public Vector2 minPos;
    public Vector2 maxPos;
    Camera cam;
    

    // Start is called before the first frame update
    void Start()
    {
        cam = Camera.main;
    }

    // Update is called once per frame
    void Update()
    {        
        Vector2 currentPos = transform.position;
        // Camera x 15 in a rectangle starting at 10 with width 20 gives 0.25; Mathf.Lerp clamps
        // values outside 0 to 1.
        float posX = (cam.transform.position.x - DeadzoneCamera.instance.limits[0].x) / DeadzoneCamera.instance.limits[0].width;
        float posY = (cam.transform.position.y - DeadzoneCamera.instance.limits[0].y) / DeadzoneCamera.instance.limits[0].height;
        currentPos.x = Mathf.Lerp(minPos.x, maxPos.x, posX);
        currentPos.y = Mathf.Lerp(minPos.y, maxPos.y, posY);
        transform.position = currentPos;
    }
}
