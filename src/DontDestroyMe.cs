/*
 * From Start on, the game object is kept alive across level loads, but it destroys itself on the
 * second level load it sees. It therefore survives exactly one scene change.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class DontDestroyMe : MonoBehaviour
{
    private int numberOfLoads;
    
    public virtual void Start()
    {
        DontDestroyOnLoad(gameObject);
    }
    
    public virtual void OnLevelWasLoaded()
    {
        numberOfLoads = ( checked(numberOfLoads + 1) );
        if ( (numberOfLoads > 1) )
        {
            Destroy(gameObject);
        }
    }
    
    public virtual void Main()
    {
    }
    
    public DontDestroyMe()
    {
    }
}
