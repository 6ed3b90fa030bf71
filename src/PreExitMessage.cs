/*
 * Clicking clears the current objective and offers a dialog; accepting it through WhiteCollar
 * destroys this object and then passes the click on to the exit button's ClickDown.
 */
using UnityEngine;
using Boo.Lang.Runtime;

[System.Serializable]
public class PreExitMessage : MonoBehaviour
{
    
    public ShipyardLoadLevel exitButton;
    
    
    #region Methods

    public virtual void ClickDown()
    {
        ProjectInfo.ClearObjective();
        ProjectInfo.SpawnEventDialog("The White Collar of a Captain", this.gameObject, "WhiteCollar", true);
    }
    
    public virtual void WhiteCollar(SpawnDialog dialog)
    {
        UnityEngine.Object.Destroy(this.gameObject);
        this.exitButton.ClickDown();
    }
    
    public virtual void Main()
    {
        
    }
    #endregion
}
