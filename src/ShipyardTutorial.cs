/*
 * Walks the player through the Levo shipyard as a chain of event dialogs. Each dialog's accept
 * handler, named by string, sets an objective, shows a pointer and starts a coroutine that polls
 * the scene, and once its condition holds that coroutine offers the next dialog. The steps run
 * from the gear button to dragging the engine out, attaching it, and then installing the remaining
 * components, with the found engine and the polling interval shared between coroutines. An engine
 * that is already attached when first found skips the attach step. Outside that level the
 * component removes itself in Start.
 */
using Boo.Lang.Runtime;
using System;
using System.Collections;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class ShipyardTutorial : MonoBehaviour
{
    
    public System.String textFile;
    private bool clickedDown;
    private Supersystem firstEngine;
    private bool firstEngineAlreadyAttached;
    public ShipyardLeftPositioner shipyardPositioner;
    public UnityEngine.Transform componentFrame;
    public ToggleButton gearButton;
    public ToggleButton shipsButton;
    private System.Single waitPeriod;
    public GameObject panePointer;
    public GameObject objectivePointer;
    public GameObject enginePointer;
    public GameObject infoPointer;
    public GameObject infoPointer2;
    public GameObject dragPointer;
    public GameObject remainingPointer;
    public GameObject exitPointer;
    
    
    public ShipyardTutorial()
    {
        // Polling interval in seconds for most coroutines below; 0.1 means about ten checks a
        // second.
        this.waitPeriod = 0.1f;
    }
    
    #region Methods
    
    public virtual void Start()
    {
        // Destroys only this component, not its GameObject, so the tutorial does not run in other
        // levels.
        if (Application.loadedLevelName != "shipyard_at_Levo")
        {
            UnityEngine.Object.Destroy(this);
        }
    }
    
    public virtual void ClickDown()
    {
        if (this.panePointer)
        {
            UnityEngine.Object.Destroy(this.panePointer);
        }
        if (this.objectivePointer)
        {
            UnityEngine.Object.Destroy(this.objectivePointer);
        }
        // clickedDown is set only by Tutorial1, so each click until that dialog is accepted offers
        // it again.
        if (!this.clickedDown)
        {
            ProjectInfo.SpawnEventDialog("Shipyard Tutorial 1", this.gameObject, "Tutorial1", true);
        }
    }
    
    public virtual void Tutorial1(SpawnDialog dialog)
    {
        this.clickedDown = true;
        dialog.RendezVous();
        // The gear button must be flashing before WatchButton starts, because that coroutine waits
        // for the flashing to end.
        this.gearButton.ToggleFlash(true);
        ProjectInfo.NewObjective("Click on the gear icon next to the ship list");
        this.StartCoroutine("WatchButton");
    }
    
    public virtual IEnumerator WatchButton()
    {
        // Ends once the gear button stops flashing, checking every waitPeriod.
        while (this.gearButton.IsFlashing())
        {
            yield return new WaitForSeconds(this.waitPeriod);
        }
        ProjectInfo.SpawnEventDialog("Shipyard Tutorial 2", this.gameObject, "Tutorial2", true);
    }
    
    public virtual IEnumerator Tutorial2(SpawnDialog dialog)
    {
        dialog.RendezVous();
        ProjectInfo.NewObjective("Drag the Light Engine into empty space");
        // Waits one frame before looking up the engine entry in the component frame.
        yield return null;
        UnityEngine.Transform engineTransform = this.componentFrame.Find("supsystem_Light Engine");
        UnityEngine.MonoBehaviour.print(RuntimeServices.op_Addition("engineObject = ", engineTransform.position));
        // The pointer is placed at the engine entry and then moved 13 units down and 5 units left,
        // so an engine at (100, 40) puts it at (95, 27).
        this.enginePointer.transform.position = engineTransform.position;
        UnityEngine.Vector3 pointerPosition = this.enginePointer.transform.position;
        pointerPosition.y = this.enginePointer.transform.position.y - 13f;
        this.enginePointer.transform.position = pointerPosition;
        pointerPosition = this.enginePointer.transform.position;
        pointerPosition.x = this.enginePointer.transform.position.x - 5f;
        this.enginePointer.transform.position = pointerPosition;
        this.enginePointer.SetActiveRecursively(true);
        UnityEngine.MonoBehaviour.print(RuntimeServices.op_Addition("enginePointer = ", this.enginePointer.transform.position));
        this.StartCoroutine("SearchForEngine");
    }
    
    public virtual void Update()
    {
        // The engine pointer is gone once the engine step is done.
        if (Input.GetKeyDown(KeyCode.Tab) && this.enginePointer)
        {
            UnityEngine.MonoBehaviour.print(RuntimeServices.op_Addition("enginePointer = ", this.enginePointer.transform.position));
        }
    }
    
    public virtual IEnumerator SearchForEngine()
    {
        // Loops until an engine clone is kept: a clone is looked up every 0.5 s and checked again
        // after another 0.3 s in case it was removed. It is dropped again while still being
        // dragged, so only a released engine ends the loop.
        while (!this.firstEngine)
        {
            yield return new WaitForSeconds(0.5f);
            GameObject firstEngineObject = GameObject.Find("supsystem_Light Engine(Clone)");
            if (firstEngineObject)
            {
                yield return new WaitForSeconds(0.3f);
                if (firstEngineObject)
                {
                    this.firstEngine = ((Supersystem)(firstEngineObject.GetComponent(typeof(Supersystem))));
                    if (this.firstEngine.IsBeingDragged())
                    {
                        this.firstEngine = null;
                    }
                    else if (this.firstEngine.IsAttached())
                    {
                        // An engine that is attached on release skips the attach step and leads
                        // straight to Tutorial4.
                        this.firstEngineAlreadyAttached = true;
                    }
                }
            }
        }
        UnityEngine.Object.Destroy(this.enginePointer);
        if (!this.firstEngineAlreadyAttached)
        {
            ProjectInfo.SpawnEventDialog("Shipyard Tutorial 3", this.gameObject, "Tutorial3", true);
        }
        else
        {
            ProjectInfo.SpawnEventDialog("Shipyard Tutorial 4", this.gameObject, "Tutorial4", true);
        }
    }
    
    public virtual void Tutorial3(SpawnDialog dialog)
    {
        dialog.RendezVous();
        this.infoPointer.SetActiveRecursively(true);
        this.infoPointer2.SetActiveRecursively(true);
        ProjectInfo.NewObjective("Drag the Light Engine over the rear socket on your ship");
        this.dragPointer.SetActiveRecursively(true);
        this.StartCoroutine("CheckIfEngineIsAttached");
    }
    
    public virtual IEnumerator CheckIfEngineIsAttached()
    {
        while (true)
        {
            // Unity reports a destroyed engine as false, so a later clone replaces it here.
            if (!this.firstEngine)
            {
                // With no engine clone at this moment (it went back to the shelf), the next poll
                // looks again.
                GameObject firstEngineObject = GameObject.Find("supsystem_Light Engine(Clone)");
                if (firstEngineObject)
                {
                    this.firstEngine = ((Supersystem)(firstEngineObject.GetComponent(typeof(Supersystem))));
                }
            }
            // The loop ends only when a current engine reports itself attached.
            if (this.firstEngine && this.firstEngine.IsAttached())
            {
                break;
            }
            yield return new WaitForSeconds(this.waitPeriod);
        }
        UnityEngine.Object.Destroy(this.infoPointer);
        UnityEngine.Object.Destroy(this.infoPointer2);
        UnityEngine.Object.Destroy(this.dragPointer);
        ProjectInfo.SpawnEventDialog("Shipyard Tutorial 4", this.gameObject, "Tutorial4", true);
    }
    
    public virtual void Tutorial4(SpawnDialog dialog)
    {
        dialog.RendezVous();
        this.remainingPointer.SetActiveRecursively(true);
        ProjectInfo.NewObjective("Install the remaining components from the components pane");
        this.StartCoroutine("CheckForComponents", 2);
    }
    
    /// <summary>
    /// Counts every Supersystem under the object tagged current_ship, including the attached
    /// engine, until the count reaches numberToCheckFor; when no such ship is found, the count
    /// stays unchanged.
    /// </summary>
    public virtual IEnumerator CheckForComponents(int numberToCheckFor)
    {
        int installedCount = 0;
        while (installedCount < numberToCheckFor)
        {
            yield return new WaitForSeconds(this.waitPeriod);
            GameObject currentShip = GameObject.FindWithTag("current_ship");
            if (currentShip)
            {
                installedCount = currentShip.GetComponentsInChildren(typeof(Supersystem)).Length;
            }
        }
        this.remainingPointer.SetActiveRecursively(false);
        // The next step is chosen from the actual count. With 2 components this offers dialog 5
        // and Tutorial5, which waits for 3 and leads to Tutorial6, which waits for 4 and leads to
        // Tutorial7. Going from 2 straight to 4 jumps from Tutorial4 to Tutorial7.
        ProjectInfo.SpawnEventDialog(RuntimeServices.op_Addition("Shipyard Tutorial ", checked(installedCount + 3)), this.gameObject, RuntimeServices.op_Addition("Tutorial", checked(installedCount + 3)), true);
    }
    
    public virtual void Tutorial5(SpawnDialog dialog)
    {
        dialog.RendezVous();
        this.remainingPointer.SetActiveRecursively(true);
        // Start is sent again because reactivating the pointer with SetActiveRecursively does not
        // rerun Start on its components.
        this.remainingPointer.BroadcastMessage("Start");
        this.StartCoroutine("CheckForComponents", 3);
    }
    
    public virtual void Tutorial6(SpawnDialog dialog)
    {
        dialog.RendezVous();
        this.remainingPointer.SetActiveRecursively(true);
        this.remainingPointer.BroadcastMessage("Start");
        this.StartCoroutine("CheckForComponents", 4);
    }
    
    public virtual void Tutorial7(SpawnDialog dialog)
    {
        dialog.RendezVous();
        this.exitPointer.SetActiveRecursively(true);
        // This is the last step: the remaining-components pointer is destroyed and the exit
        // pointer is shown.
        UnityEngine.Object.Destroy(this.remainingPointer);
    }
    
    public virtual void Main()
    {
        
    }
    #endregion
}
