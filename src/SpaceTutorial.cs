/*
 * Runs the opening space tutorial as a chain of event dialogs that call back by method name on
 * this object. Start reveals the starting fleet and offers the first dialog. Each accept handler
 * sets an objective and starts a coroutine that polls until the player has selected the ship and
 * then zoomed out to the system map, after which the navigation arrow is pointed out.
 */
using System.Collections;
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang.Runtime;

[System.Serializable]
public class SpaceTutorial : MonoBehaviour
{
    private System.Single waitPeriod;
    public ShipAI chelsea;
    public ShipAI dream;
    public FleetAI startingFleet;
    public FadeGUITexture fader;
    public CameraControl mainCamera;
    public GameObject scriptedZoom1;
    public GameObject clickPointer;
    public GameObject navPointer;
    
    
    public SpaceTutorial()
    {
        this.waitPeriod = 0.1f;
    }
    
    #region Methods
    
    public virtual IEnumerator Start()
    {
        // The camera controller is taken from the selector at start, replacing any value set in
        // the inspector.
        this.mainCamera = ProjectInfo.selector.mainCameraControl;
        IEnumerator fleetEnumerator = UnityRuntimeServices.GetEnumerator(this.startingFleet.transform);
        while (fleetEnumerator.MoveNext())
        {
            UnityEngine.Transform ship = ((UnityEngine.Transform)(fleetEnumerator.Current));
            // Only active fleet ships are made visible; inactive children are skipped.
            if (ship.gameObject.active)
            {
                ship.gameObject.BroadcastMessage("ToggleVisibility", true, SendMessageOptions.DontRequireReceiver);
                UnityRuntimeServices.Update(fleetEnumerator, ship);
            }
        }
        // A 1.5 second pause comes before the first dialog.
        yield return new WaitForSeconds(1.5F);
        ProjectInfo.SpawnEventDialog("Space Tutorial 1", this.gameObject, "SpaceTutorial1", true);
    }
    
    public virtual void SpaceTutorial1(SpawnDialog dialog)
    {
        dialog.RendezVous();
        this.mainCamera.SetZoomConstant(-5.0F);
        UnityEngine.Transform fleetShip;
        System.Collections.IEnumerator partEnumerator;
        IEnumerator fleetEnumerator = UnityRuntimeServices.GetEnumerator(this.startingFleet.transform);
        while (fleetEnumerator.MoveNext())
        {
            fleetShip = ((UnityEngine.Transform)(fleetEnumerator.Current));
            partEnumerator = UnityRuntimeServices.GetEnumerator(fleetShip);
            UnityRuntimeServices.Update(fleetEnumerator, fleetShip);
            while (partEnumerator.MoveNext())
            {
                UnityEngine.Transform shipPart = ((UnityEngine.Transform)(partEnumerator.Current));
                if (shipPart.name == "hull")
                {
                    // PanTo is called for each child named hull of every fleet ship, so with
                    // several ships more than one pan is requested.
                    this.mainCamera.PanTo(shipPart);
                    UnityRuntimeServices.Update(partEnumerator, shipPart);
                }
            }
        }
        this.clickPointer.SetActiveRecursively(true);
        ProjectInfo.NewObjective("Select your ship by clicking on it");
        this.StartCoroutine("WaitForShipToBeSelected");
    }
    
    public virtual IEnumerator WaitForShipToBeSelected()
    {
        ShipInfo[] sceneShips = SpaceInfo.GetShipsInScene();
        // Watches only the first ship returned by GetShipsInScene, treating a selection(Clone)
        // child under its hull as selected; if that ship is destroyed, the coroutine ends and the
        // tutorial stops here.
        while (!sceneShips[0].hull.Find("selection(Clone)"))
        {
            yield return new WaitForSeconds(this.waitPeriod);
            if (!sceneShips[0])
            {
                yield break;
            }
        }
        UnityEngine.Object.Destroy(this.clickPointer);
        ProjectInfo.SpawnEventDialog("Space Tutorial 2", this.gameObject, "SpaceTutorial2", true);
    }
    
    public virtual void SpaceTutorial2(SpawnDialog dialog)
    {
        dialog.RendezVous();
        ProjectInfo.NewObjective("Use the zoom keys (w and s) to zoom out to the system map");
        this.StartCoroutine("WaitForMapCameraToGoOnline");
    }
    
    public virtual IEnumerator WaitForMapCameraToGoOnline()
    {
        // The map counts as reached once the main camera is at z -300 or further out, so -320
        // passes and -250 keeps waiting; a one second pause follows.
        while (UnityEngine.Camera.main.transform.position.z > -300.0F)
        {
            yield return new WaitForSeconds(this.waitPeriod);
        }
        yield return new WaitForSeconds(1);
        ProjectInfo.SpawnEventDialog("Space Tutorial 3", this.gameObject, "SpaceTutorial3", true);
    }
    
    public virtual void SpaceTutorial3(SpawnDialog dialog)
    {
        ProjectInfo.NewObjective("Drag the yellow arrow towards the Martzia system");
        if (this.navPointer)
        {
            this.navPointer.SetActiveRecursively(true);
        }
        dialog.RendezVous();
    }
    
    /// <summary>
    /// Makes the same level change as the checkpoint trigger's handler, reached when a dialog names
    /// GideonCheckpoint on this object.
    /// </summary>
    public virtual void GideonCheckpoint()
    {
        ProjectInfo.FadeToLevel("space_level_2");
    }

    public virtual void Main()
    {
        
    }
    #endregion
}
