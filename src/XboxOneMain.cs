using System.Runtime.InteropServices;
using UnityEngine;

public class XboxOneMain : MonoBehaviour
{
}
public class XboxRestart
{
    // This is the function from DLL
    [DllImport("RestartDLL")]
    public static extern void Restart();
}
