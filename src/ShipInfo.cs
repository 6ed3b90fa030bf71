/*
 * Holds the state of one ship. Awake finds the "hull" child, locks its rigidbody to the XY plane,
 * gathers sub-colliders and generators, and records drag, angular drag and turn rate so they can
 * be restored later. The ship joins a shipyard or space registry on enable and leaves both on
 * disable. In space levels, Start spawns a navline marker and hides the ship unless the player
 * controls it or a sensor watches it. AddWatcher and RemoveWatcher then switch visibility and
 * FleetAI enemy registration whenever the watcher count crosses zero. The class also pools
 * generator power, tracks a health-based alert, and handles destruction and revival.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using UnityEngine;
[Serializable]
public class ShipInfo : MonoBehaviour
{

    /// <summary>
    /// Z offset from the ship at which Start places the navline marker.
    /// </summary>
    protected float navLineZ;
    public float navSymbolSize;
    public string shipClass;
    public float turnRate;
    public float turnReductionWhileMoving;
    /// <summary>
    /// Copied from turnRate in Awake; ZeroHealth sets turnRate to 0 and ResetHealth restores it
    /// from here.
    /// </summary>
    private float originalTurnRate;
    public bool airplaneMode;
    public bool controllable;
    public NavlineManager navline;
    public Transform hull;
    public ShipAI shipAI;
    public ShipType shipType;
    protected float originalAngularDrag;
    protected float originalDrag;
    protected bool docked;
    protected string alertStatus;
    protected Color alertLevel;
    /// <summary>
    /// Stays true from construction until Start finishes, so Update cannot launch CheckStatus
    /// early. After that it marks a CheckStatus in progress, so only one runs at a time.
    /// </summary>
    protected bool checkingStatus;
    public float checkStatusTimer;
    protected Damageable damageable;
    protected int previousHealth;
    protected component_generator[] generators;
    /// <summary>
    /// Sum of energyBankCapacity over the generators; it is the denominator of
    /// GetTotalEnergyPercent.
    /// </summary>
    protected float totalMaxEnergy;
    /// <summary>
    /// Distinct component_sensor objects currently detecting this ship; any nonzero count makes a
    /// non-player ship visible.
    /// </summary>
    protected ArrayList watchers;
    protected bool controlledByPlayer;
    public bool ignoreCollisionsWithOtherShips;
    protected ArrayList subCollidersList;
    protected Collider[] subColliders;
    public int uniqueID;
    /// <summary>
    /// Set for one frame at the end of Start, so a second Start in that same frame, such as the one
    /// OnLevelWasLoaded launches, returns at once.
    /// </summary>
    private bool alreadyStartedThisFrame;

    public ShipInfo()
    {
        navLineZ = -5f;
        navSymbolSize = 1f;
        turnReductionWhileMoving = 3f;
        controllable = true;
        alertStatus = "All Clear";
        alertLevel = Color.green;
        checkingStatus = true;
        checkStatusTimer = 1f;
        previousHealth = 100;
        watchers = new ArrayList();
        ignoreCollisionsWithOtherShips = true;
        subCollidersList = new ArrayList();
        subColliders = new Collider[0];
    }

    public virtual void Awake()
    {
        uniqueID = UnityEngine.Random.Range(0, 99999999);
        hull = transform.Find("hull");
        hull.gameObject.tag = gameObject.tag;
        // Removes the seven characters from the first "(", which strips the "(Clone)" suffix Unity
        // adds to instantiated objects. Remove throws if fewer than seven characters follow the
        // "(".
        if (gameObject.name.Contains("("))
            gameObject.name = gameObject.name.Remove(gameObject.name.IndexOf("("), 7);
        // Freezing Z position and X/Y rotation keeps the hull moving in the XY plane and turning
        // only about Z.
        hull.rigidbody.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
        // subColliders may already be filled if GetSubColliders ran before Awake.
        if (subColliders.Length == 0)
            subColliders = FindSubColliders();
        damageable = (Damageable)hull.GetComponent(typeof(Damageable));
        originalDrag = hull.rigidbody.drag;
        originalAngularDrag = hull.rigidbody.angularDrag;
        originalTurnRate = turnRate;
        Component[] components = GetComponentsInChildren(typeof(component_generator));
        generators = new component_generator[components.Length];
        // Two generators with capacities 50 and 150, for example, give totalMaxEnergy 200.
        for (var i = 0; i < components.Length; i++)
        {
            component_generator g = (component_generator)components[i];
            generators[i] = g;
            totalMaxEnergy += g.energyBankCapacity;
        }
        shipAI = (ShipAI)GetComponent(typeof(ShipAI));
    }

    public virtual void OnEnable()
    {
        // The level name prefix picks the registry; OnDisable removes the ship from both without
        // checking which.
        if (Application.loadedLevelName.StartsWith("shipyard"))
            ShipyardInfo.AddShipToShipyard(this);
        else
            SpaceInfo.AddShipToScene(this);
    }

    public virtual IEnumerator Start()
    {
        if (alreadyStartedThisFrame)
            yield break;
        // Player ownership is decided by matching the GameObject tag to the player faction's name.
        if (gameObject.tag == ProjectInfo.playerFaction.ToString())
        {
            if (gameObject.name.EndsWith("Winter"))
                print("winter is player controlled " + Time.time);
            controlledByPlayer = true;
        }
        if (!shipAI)
            shipAI = (ShipAI)GetComponent(typeof(ShipAI));
        if (Application.loadedLevelName.StartsWith("space"))
        {
            // An existing marker is destroyed first, so a repeated Start does not leave two
            // markers.
            if (navline)
                Destroy(navline.gameObject);
            var modifiedNavLineZ = navLineZ;
            if (shipAI)
                modifiedNavLineZ = modifiedNavLineZ * -1;
            // The marker is placed navLineZ units along Z from the ship (-5 by default) and
            // parented so it follows the ship.
            var navlineObject = (GameObject)Instantiate(Resources.Load("navTarget"), transform.position + Vector3.forward * navLineZ, Quaternion.identity);
            navline = navlineObject.GetComponent(typeof(NavlineManager)) as NavlineManager;
            navline.transform.parent = transform;
            // The ship is hidden when its hull is inactive, or when it is neither
            // player-controlled nor watched.
            if (!(hull.gameObject.active && (controlledByPlayer || watchers.Count != 0)))
            {
                gameObject.BroadcastMessage("ToggleVisibility", false, SendMessageOptions.DontRequireReceiver);
                // Waiting one frame lets sensors register first; the watcher count is checked
                // again before the navline is hidden.
                yield return null;
                if (watchers.Count == 0)
                    navline.StartCoroutine_Auto(navline.ToggleVisibility(false));
                if (controlledByPlayer && !hull.gameObject.active && hull.gameObject.layer != 15)
                    gameObject.BroadcastMessage("ToggleVisibility", false, SendMessageOptions.DontRequireReceiver);
            }
        }
        // Clearing the flag here lets Update start the periodic CheckStatus only after Start has
        // run.
        checkingStatus = false;
        alreadyStartedThisFrame = true;
        yield return null;
        alreadyStartedThisFrame = false;
    }

    public virtual void OnLevelWasLoaded()
    {
        if (!hull)
            return;
        // A ship kept from the last level is not enabled again: it joins this level's registry here.
        OnEnable();
        StartCoroutine_Auto(Start());
    }

    public virtual void Update()
    {
        if (!ProjectInfo.docked && !checkingStatus)
            StartCoroutine_Auto(CheckStatus());
    }

    public virtual IEnumerator CheckStatus()
    {
        // The flag, the wait and the reset together limit health checks to one per
        // checkStatusTimer seconds.
        checkingStatus = true;
        if (damageable)
        {
            int health = damageable.HitPercentage();
            if (health != previousHealth)
            {
                // Only a drop below 30 changes the alert. If health goes from 25 to 60,
                // previousHealth becomes 60 but the red "Damaged" alert remains until
                // SetAlertStatus is called with override.
                if (health < 30)
                {
                    alertStatus = "Damaged";
                    alertLevel = Color.red;
                }
                previousHealth = health;
            }
        }
        yield return new WaitForSeconds(checkStatusTimer);
        checkingStatus = false;
    }

    public virtual void RemoveAngularDrag()
    {
        // The current value is saved before dividing, so ResetAngularDrag restores the drag in use
        // right then; for example, 2 becomes 0.2.
        originalAngularDrag = hull.rigidbody.angularDrag;
        hull.rigidbody.angularDrag = hull.rigidbody.angularDrag / 10;
    }

    public virtual IEnumerator MonitorAngularDrag()
    {
        // Caps angular speed at the magnitude it had when the coroutine began, keeping its
        // direction. The loop never ends on its own; the stop by name in ResetAngularDrag only
        // reaches it if it was started by name.
        var originalAngularVelocity = hull.rigidbody.angularVelocity;
        float originalSqrMagnitude = originalAngularVelocity.sqrMagnitude;
        float originalMagnitude = originalAngularVelocity.magnitude;
        while (true)
        {
            if (hull.rigidbody.angularVelocity.sqrMagnitude > originalSqrMagnitude)
                hull.rigidbody.angularVelocity = hull.rigidbody.angularVelocity.normalized * originalMagnitude;
            yield return null;
        }
    }

    public virtual void RemoveDrag()
    {
        originalDrag = hull.rigidbody.drag;
        hull.rigidbody.drag = hull.rigidbody.drag / 10;
    }

    public virtual IEnumerator MonitorDrag()
    {
        // Same cap as MonitorAngularDrag, applied to linear velocity and stopped by ResetDrag.
        var originalVelocity = hull.rigidbody.velocity;
        float originalSqrMagnitude = originalVelocity.sqrMagnitude;
        float originalMagnitude = originalVelocity.magnitude;
        while (true)
        {
            if (hull.rigidbody.velocity.sqrMagnitude > originalSqrMagnitude)
                hull.rigidbody.velocity = hull.rigidbody.velocity.normalized * originalMagnitude;
            yield return null;
        }
    }

    public virtual void ResetAngularDrag()
    {
        hull.rigidbody.angularDrag = originalAngularDrag;
        StopCoroutine("MonitorAngularDrag");
    }

    public virtual void ResetDrag()
    {
        hull.rigidbody.drag = originalDrag;
        StopCoroutine("MonitorDrag");
    }

    public virtual void NewGenerator(component_generator newGenerator)
    {
        // Does nothing before Awake has built the array, and ignores a generator already present;
        // otherwise it grows the array by one and adds the new capacity to the total.
        if (generators == null)
            return;
        foreach (component_generator g in generators)
        {
            if (newGenerator == g)
                return;
        }
        component_generator[] oldGenerators = (component_generator[])generators.Clone();
        generators = new component_generator[generators.Length + 1];
        oldGenerators.CopyTo(generators, 0);
        generators[oldGenerators.Length] = newGenerator;
        totalMaxEnergy += newGenerator.energyBankCapacity;
    }

    public virtual float RequestPower(float powerRequest)
    {
        float powerSum = 0;
        if (generators != null)
            foreach (var g in generators)
            {
                // A destroyed generator in the array gives nothing; the others still serve.
                if (!g)
                    continue;
                // Each generator is asked only for what is still missing: for a request of 10
                // where the first gives 6, the second is asked for 4. The result falls short of
                // the request when the generators run dry.
                powerSum = powerSum + g.RequestPower(powerRequest - powerSum);
                if (powerSum == powerRequest)
                    break;
            }
        return powerSum;
    }

    public virtual int GetTotalEnergyPercent()
    {
        float eSum = 0;
        int i;
        foreach (var g in generators)
            eSum += g.EnergyLevel();
        // Levels of 30 and 70 over a total of 200 give 50; the int cast truncates, so 199 of 200
        // reads as 99.
        if (totalMaxEnergy > 0)
            return (int)(eSum / totalMaxEnergy * 100);
        else
        {
            // A zero total is rebuilt from the current capacities, and reports 100 if it is still
            // zero.
            i = 0;
            while (i < generators.Length)
            {
                totalMaxEnergy += generators[i].energyBankCapacity;
                i++;
            }
            if (totalMaxEnergy <= 0)
                return 100;
            else
                return (int)(eSum / totalMaxEnergy * 100);
        }
    }

    public virtual void ZeroHealth(SelectShip hullManager)
    {
        // Disables the hull manager, this script (which stops CheckStatus) and the AI. It then
        // zeroes each hull component and cuts drag and turning, so the wreck drifts and spins.
        hullManager.enabled = false;
        enabled = false;
        shipAI.enabled = false;
        foreach (ship_component shipComponent in hull.GetComponentsInChildren(typeof(ship_component)))
            shipComponent.ZeroHealth();
        navline.StartCoroutine_Auto(navline.ToggleVisibility(false));
        RemoveAngularDrag();
        RemoveDrag();
        turnRate = 0;
        // Every collider under the hull, triggers included, is destroyed, so the wreck gets no
        // further contacts.
        foreach (Collider hullCollider in hull.GetComponentsInChildren(typeof(Collider)))
            Destroy(hullCollider);
        ProjectInfo.targetCamera.JumpShip(gameObject);
    }

    public virtual void AddWatcher(component_sensor sensor)
    {
        if (!watchers.Contains(sensor))
        {
            watchers.Add(sensor);
            // Only the first watcher acts. The FleetAI is looked up three parents above the
            // sensor, so that chain must exist. A non-player ship is registered and made visible;
            // a player ship is only registered.
            if (watchers.Count == 1)
            {
                var fleetAI = (FleetAI)sensor.transform.parent.parent.parent.GetComponent(typeof(FleetAI));
                if (!controlledByPlayer)
                {
                    if (fleetAI)
                        fleetAI.RegisterEnemyShip(shipAI);
                    gameObject.BroadcastMessage("ToggleVisibility", true, SendMessageOptions.DontRequireReceiver);
                }
                else if (fleetAI)
                    fleetAI.RegisterEnemyShip(shipAI);
            }
        }
    }

    public virtual void RemoveWatcher(component_sensor sensor)
    {
        if (watchers.Count > 0)
        {
            watchers.Remove(sensor);
            // Only the removal that brings the count to zero unregisters the ship and, for a
            // non-player ship, hides it.
            if (watchers.Count == 0)
            {
                var fleetAI = (FleetAI)sensor.transform.parent.parent.parent.GetComponent(typeof(FleetAI));
                if (!controlledByPlayer)
                {
                    if (fleetAI)
                        fleetAI.UnregisterEnemyShip(shipAI);
                    gameObject.BroadcastMessage("ToggleVisibility", false, SendMessageOptions.DontRequireReceiver);
                }
                else if (fleetAI)
                    fleetAI.UnregisterEnemyShip(shipAI);
            }
        }
    }

    public virtual void OnDisable()
    {
        SpaceInfo.RemoveShipFromScene(this);
        ShipyardInfo.RemoveShipFromShipyard(this);
    }

    public virtual component_generator[] Generators()
    {
        return generators;
    }

    public virtual int GetHealth()
    {
        return previousHealth;
    }

    public virtual string GetAlertStatus()
    {
        return alertStatus;
    }

    public virtual Color GetAlertLevel()
    {
        return alertLevel;
    }

    public virtual Collider[] FindSubColliders()
    {
        foreach (Collider childCollider in hull.gameObject.GetComponentsInChildren(typeof(Collider)))
            if (childCollider.gameObject.layer == 9 || childCollider.gameObject.layer == 15)
            {
                subCollidersList.Add(childCollider);
            }
        return subCollidersList.ToArray(typeof(Collider)) as Collider[];
    }

    public virtual Collider[] GetSubColliders()
    {
        // Works as a lazy cache, but an empty result triggers a new search on every call.
        if (subColliders.Length == 0)
            subColliders = FindSubColliders();
        return subColliders;
    }

    public virtual ArrayList GetWatchers()
    {
        return watchers;
    }

    public virtual Damageable Damage()
    {
        return damageable;
    }

    public virtual void ResetHealth()
    {
        enabled = true;
        shipAI.enabled = true;
        // Undoes ZeroHealth for this script, the AI, the navline, drag and turn rate. The override
        // lets "Online" replace a "Damaged" alert.
        navline.StartCoroutine_Auto(navline.ToggleVisibility(true));
        ResetAngularDrag();
        ResetDrag();
        print("reenabling " + Time.time);
        SetAlertStatus("Online", Color.green, true);
        turnRate = originalTurnRate;
    }

    public virtual void SetAlertStatus(string newStatus, Color alert, bool overrideAlert)
    {
        // A red "Damaged" alert holds unless overrideAlert is true; any other status is replaced.
        if (!overrideAlert && alertLevel == Color.red && alertStatus == "Damaged")
        {
            return ;
        }
        alertStatus = newStatus;
        alertLevel = alert;
    }

    public virtual void Main()
    {
    }
}
