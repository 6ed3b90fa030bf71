/*
 * Within the first five seconds after startup, the screen switches to the last entry of
 * Screen.resolutions in fullscreen, and a fullscreen flag is stored in PlayerPrefs. Any Start
 * after that, such as one following a level load, leaves the screen alone.
 */
using System;
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class ForceRightResolution : MonoBehaviour
{
    
    public virtual void Start()
    {
        if ( (Time.realtimeSinceStartup <= 5f) )
        {
            Resolution[] resolutions = Screen.resolutions;
            Screen.SetResolution(resolutions[resolutions.Length - 1].width, resolutions[resolutions.Length - 1].height, true);
            if ( !Screen.fullScreen ) { Screen.fullScreen = true; }
            PlayerPrefs.SetInt("Screenmanager Is Fullscreen mode", 1);
        }
    }
    
    public virtual void Main()
    {
    }
    
    public ForceRightResolution()
    {
    }
}
