/*
 * When this object's collider is clicked, it waits for the assigned fader's FadeOut to finish, if
 * a fader is set, and then loads the named level.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class LoadLevel : MonoBehaviour
{
    public string level;
    
    public FadeGUITexture fader;
    
    public virtual IEnumerator OnMouseDown()
    {
        if ( (fader))
        {
            yield return StartCoroutine_Auto(fader.FadeOut());
        }
        Application.LoadLevel(level);
    }
    
    public virtual void Main()
    {
    }
    
    public LoadLevel()
    {
        level = string.Empty;
    }
}
