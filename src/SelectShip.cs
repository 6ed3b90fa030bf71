/*
 * Handles clicks on a ship's hull. A click selects the ship through the Selector, fills the detail
 * scanner with its Supersystem components and points the target camera at the ship's parent, with
 * extra selection for player ships. Each click also starts a counter coroutine, so a second click
 * within ProjectInfo.doubleclickSpeed pans the main camera to the ship. The hull mesh is tinted
 * with the faction colour, which is halved while the object is disabled.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class SelectShip : SelectableObject
{
    CameraControl mainCamera;
    ShipInfo shipInfo;
    int clickCount;
    bool controlledByPlayer = true;
    Color activeColor, inactiveColor;
    MeshFilter meshColor;

    public override void Start()
    {
        if (!mainCamera) mainCamera = Camera.main.GetComponent(typeof(CameraControl)) as CameraControl;

        shipInfo = transform.parent.GetComponent(typeof(ShipInfo)) as ShipInfo;
        // A player ship is one whose parent is tagged with the player faction.
        if (shipInfo.gameObject.tag == ProjectInfo.playerFaction.ToString()) controlledByPlayer = true;
        else controlledByPlayer = false;
    }

    public override void ClickDown(Selector selector)
    {
        if (!ProjectInfo.docked)
        {
            // A click the selector forces (target camera, markers, scanner, shelf) first clears
            // the current selection, then selects this ship afresh.
            if (selector.IsForcingSelection()) selector.ForceDeselection();
            if (!ProjectInfo.docked)
            {
                selector.SelectNewObject(transform, transform);
                selector.detailScanner.GenerateShipStatus(GetComponentsInChildren(typeof(Supersystem)));

                if (controlledByPlayer)
                {
                    selector.superSelectionActive = true;
                    // Outside docked mode, player ships also list their components on the shipyard
                    // shelf; the docked branch below skips that and the forced deselection.
                    ProjectInfo.shipyardShelf.ListShipComponents(shipInfo);
                }

                ProjectInfo.targetCamera.NewTarget(transform.parent.gameObject);
            }
        }

        else
        {
            selector.SelectNewObject(transform, transform);
            selector.detailScanner.GenerateShipStatus(GetComponentsInChildren(typeof(Supersystem)));

            if (controlledByPlayer) selector.superSelectionActive = true;

            ProjectInfo.targetCamera.NewTarget(transform.parent.gameObject);
        }

        // Each click starts its own DoubleClick coroutine, and all of them share clickCount.
        StartCoroutine("DoubleClick");
    }

    public override void Deselect(Selector selector)
    {
        selector.superSelectionActive = false;
        ProjectInfo.targetCamera.NoTarget();
    }

    public override void ToggleVisibility(bool state)
    {
        // Layer 9 is used for visible and 15 for hidden, applied to this object and its direct
        // children only.
        int newLayer = 9;
        if (!state) newLayer = 15;

        gameObject.layer = newLayer;
        foreach (Transform child in transform)
        {
            child.gameObject.layer = newLayer;
        }
    }

    public override System.Collections.IEnumerator DoubleClick()
    {
        // Example: with doubleclickSpeed 0.3, a second click 0.2 s later raises the count to 2,
        // and whichever running coroutine sees it first pans and resets the count.
        clickCount++;

        float timer = 0;
        while (timer < ProjectInfo.doubleclickSpeed)
        {
            if (clickCount > 1)
            {
                mainCamera.PanTo(transform);
                clickCount = 0;
            }

            timer += Timer.deltaTime;
            yield return null;
        }

        clickCount = 0;
    }

    public override void ZeroHealth()
    {
        shipInfo.ZeroHealth(this);
    }

    public override void OnDisable()
    {
        // Shows the halved inactive tint while disabled.
        if (meshColor) VERTEXCOLORSET.Set(meshColor, inactiveColor);
    }

    public override void OnEnable()
    {
        if (meshColor) VERTEXCOLORSET.Set(meshColor, activeColor);

        //kind of a cheap way of changing the color
        else
        {
            // On first enable, the faction colour is looked up, using the player faction in
            // shipyard levels. Halving gives, for example, (0.8, 0.4, 0.2) → (0.4, 0.2, 0.1), with
            // alpha unchanged.
            meshColor = GetComponent(typeof(MeshFilter)) as MeshFilter;
            if (Application.loadedLevelName.StartsWith("shipyard")) activeColor = ProjectInfo.GetFactionColor(ProjectInfo.playerFaction.ToString());
            else activeColor = ProjectInfo.GetFactionColor(transform.root.gameObject.tag);

            inactiveColor = new Color(activeColor.r / 2, activeColor.g / 2, activeColor.b / 2, activeColor.a);
            VERTEXCOLORSET.Set(meshColor, activeColor);
        }

        // In space levels, Start runs again so the player-faction flag is refreshed.
        if (Application.loadedLevelName.StartsWith("space")) Start();

        // Notifies the parent without requiring any receiver.
        transform.parent.SendMessage("HullJustBecameActive", SendMessageOptions.DontRequireReceiver);
    }

    public override void FixedUpdate()
    {
        //deal with sleeping ships
        if (rigidbody.IsSleeping()) rigidbody.WakeUp();
    }
}
