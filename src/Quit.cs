/*
 * Quits the application when this object's collider is clicked, after printing a notice.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class Quit : MonoBehaviour
{
    public virtual void OnMouseDown()
    {
        print("QUITTING");
        Application.Quit();
    }
    
    public virtual void Main()
    {
    }
    
    public Quit()
    {
    }
}
