/*
 * Steers a ship toward a draggable nav marker and draws a two-point line from the hull to it.
 * Start measures the hull and its layer 9/15 descendant meshes to set graceLength, the minimum
 * marker distance, and spawns the faction nav symbol. Each physics step, the marker's hull-local
 * position decides the torque direction, and accumulated thrust is applied as forward force.
 * LateUpdate moves the marker to the mouse while dragging, snaps an idle marker back to
 * graceLength and redraws the line. Engines and thrusters register into arrays, and for AI ships
 * Update periodically moves the marker near a followed transform.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class NavlineManager : MonoBehaviour
{
    /// <summary>
    /// Half-width of the band along hull-local y in which FixedUpdate applies no left/right turning
    /// torque; with 0.5, a marker at local y 0.3 causes no torque unless it lies behind the hull.
    /// </summary>
    public float turnGracePeriod = 0.5f;
    public MeshFilter navtriangle;
    public float aiPrecision = 2;
    /// <summary>
    /// Seconds that must pass, counted by waitTime, between AI follow repositionings in Update.
    /// </summary>
    public float aiPersistence = 10;

    public float lineGranularity = 0.5f;
    int numberOfSegments = 1;

    /// <summary>
    /// Hull x,y combined with the marker's z; the line starts here and the marker always looks back
    /// at it. Recomputed every LateUpdate.
    /// </summary>
    Vector3 origin;
    /// <summary>
    /// graceLength is the minimum distance kept between origin and the marker; it is derived from
    /// hull length in Start.
    /// </summary>
    float graceLength, turnGraceLength;
    Transform hull;
    ShipInfo shipInfo;
    ShipAI shipAI;
    Bounds hullBounds;
    /// <summary>
    /// originalZ is the hull's starting depth, onto which marker positions are flattened after
    /// being moved.
    /// </summary>
    float yRelativeToHull, originalZ;

    bool targetToggled;
    /// <summary>
    /// Backing lists for engineIterator and thrusterIterator; the arrays are rebuilt from them on
    /// every register or unregister.
    /// </summary>
    System.Collections.ArrayList registeredEngines = new System.Collections.ArrayList();
    System.Collections.ArrayList registeredThrusters = new System.Collections.ArrayList();
    component_engine[] engineIterator;
    component_thruster[] thrusterIterator;
    LineRenderer line;

    /// <summary>
    /// Sum of this frame's AddThrustPotential calls; cleared at the start of Update and read by
    /// FixedUpdate.
    /// </summary>
    float thrust;
    bool thrusting;
    float speedPractical, torquePotential, lineSpacing;
    Ray ray; 
    Vector3 closePoint, farPoint;
    MeshFilter filter;
    CameraControl mainCameraController;
    bool docked;
    public GameObject navSymbol;
    float navSymbolSize = 1.0f, symbolOffsetZ = -10;
    /// <summary>
    /// Combined bounds of the hull and its layer 9/15 descendant meshes, measured with the hull at
    /// the world origin with no rotation.
    /// </summary>
    Bounds totalBounds = new Bounds(Vector2.zero, Vector3.zero);

    /// <summary>
    /// Set while hidden, so that RegisterNewEngine does not switch the line back on.
    /// </summary>
    bool neverShowLine = false;
    bool controlledByPlayer = true;

    /// <summary>
    /// Set by Stop and cleared by Startup; while set, FixedUpdate applies no thrust.
    /// </summary>
    bool prohibitThrusting = false;

    Transform followTarget;
    float followRange;

    /// <summary>
    /// Marker position at hull depth; this is the endpoint the line is drawn to.
    /// </summary>
    Vector3 properPosition;
    float shipWidth, shipLength;
    /// <summary>
    /// Seconds since the last AI follow reposition; Update resets it to 0 and then adds the frame
    /// time.
    /// </summary>
    float waitTime;
    Vector3 aiRotationDirection = Vector3.forward;

    MeshFilter meshColor;
    Color originalStartColor = new Color(0.98f, 1.0f, 0, 0.13f), originalEndColor = new Color(0.98f, 1.0f, 0, 1.0f);

    public Color followColor;

    public virtual void Start()
    {
        // Expects a sibling named "hull" under the same parent; the hull's parent is where
        // ShipInfo is fetched.
        hull = transform.parent.Find("hull");

        shipInfo = hull.parent.GetComponent(typeof(ShipInfo)) as ShipInfo;

        shipAI = shipInfo.GetComponent(typeof(ShipAI)) as ShipAI;

        // A level name starting with "shipyard" marks the ship as docked, which hides the line
        // further down.
        if (Application.loadedLevelName.StartsWith("shipyard")) docked = true;

        if (shipInfo.gameObject.tag == ProjectInfo.playerFaction.ToString()) controlledByPlayer = true;
        else controlledByPlayer = false;

        line = GetComponent(typeof(LineRenderer)) as LineRenderer;

        meshColor = GetComponent(typeof(MeshFilter)) as MeshFilter;
        VERTEXCOLORSET.Set(meshColor, originalEndColor);

        origin = new Vector3(hull.position.x, hull.position.y, transform.position.z);

        originalZ = hull.position.z;

        navSymbolSize = shipInfo.navSymbolSize;

        torquePotential = shipInfo.turnRate;

        Vector3 lastPosition;
        Quaternion lastRotation;

        // SetTopBounds moves the hull to the world origin with identity rotation so that bounds
        // come out in hull-local terms; the saved pose is restored right after.
        lastPosition = hull.position;
        lastRotation = hull.rotation;
        SetTopBounds(hull);
        AddChildrenToBounds(hull);
        hull.position = lastPosition;
        hull.rotation = lastRotation;


        hull.rotation = lastRotation;
        // Length is read along x because the hull's right axis is its forward direction, which is
        // also the axis thrust pushes along.
        float hullLength = totalBounds.size.x;


        // Example: hull length 10 gives a player grace of 5 + 1 = 6, and an AI grace of 2.5 + 0.5
        // = 3.
        if (controlledByPlayer) graceLength = hullLength / 2 + hullLength / 10;
        else graceLength = hullLength / 4 + hullLength / 20;
        turnGraceLength = graceLength;

        // Places the marker ahead of the hull along its right axis at grace distance, flattens it
        // to origin depth, and turns it to face origin.
        transform.position = hull.position + hull.right * graceLength;

        Vector3 pos = transform.position;
        transform.position = new Vector3(pos.x, pos.y, origin.z);
        transform.LookAt(origin);

        PlotPointsTo(transform.position);

        hullBounds = (hull.GetComponent(typeof(MeshFilter)) as MeshFilter).sharedMesh.bounds;

        line.SetWidth(transform.localScale.y * 1.5f, transform.localScale.y * 0.6f);

        // Untagged ships are given the providence tag before the symbol prefab, which is chosen by
        // tag, is loaded.
        if (shipInfo.gameObject.tag == "Untagged") shipInfo.gameObject.tag = Faction.providence.ToString();

        if (!navSymbol)
        {
            float offsetTemp = symbolOffsetZ;
            // A player symbol sits at origin z + 10; an AI symbol gets -10 * -0.3 = 3 and sits at
            // origin z - 3.
            if (!controlledByPlayer) offsetTemp *= -0.3f;

            navSymbol = Instantiate(Resources.Load(shipInfo.gameObject.tag + "_symbol"), origin - new Vector3(0, 0, offsetTemp), Quaternion.identity) as GameObject;
            navSymbol.transform.parent = hull;
        }

        // Empty arrays let the loops and Length checks work before any engine or thruster
        // registers.
        if (thrusterIterator == null) thrusterIterator = new component_thruster[0];
        if (engineIterator == null) engineIterator = new component_engine[0];

        mainCameraController = Camera.main.GetComponent(typeof(CameraControl)) as CameraControl;

        properPosition = transform.position;
        properPosition.z = hull.position.z;

        Vector3 hullExtents = (hull.GetComponent(typeof(MeshFilter)) as MeshFilter).sharedMesh.bounds.extents;
        shipWidth = hullExtents.y;


        if (!docked)
        {
            if (mainCameraController)
            {
                // Scales the marker and symbol by the camera factor / 5 * navSymbolSize; for
                // example, a factor of 10 with size 1 gives scale 2.
                float constanceFactor = mainCameraController.LastConstanceFactor() / 5 * navSymbolSize;
                transform.localScale = Vector3.one * constanceFactor;

                navSymbol.transform.localScale = Vector3.one * constanceFactor;
            }

            // Clamps the scale to at least 1; a NaN scale also fails the test and is reset.
            if (!(transform.localScale.x >= 1))
            {
                transform.localScale = Vector3.one;
                navSymbol.transform.localScale = Vector3.one;
            }

            if (controlledByPlayer)
            {
                BoxCollider col = gameObject.AddComponent(typeof(BoxCollider)) as BoxCollider;
                col.isTrigger = true;
            }

            else if (engineIterator.Length < 1) StartCoroutine(ToggleVisibility(false));

        }
        else StartCoroutine(ToggleVisibility(false));

        if (shipAI.startInvisible) StartCoroutine(ToggleVisibility(false));

        // Makes sure the marker starts at least graceLength from origin.
        CheckDistance();
    }


    /// <summary>
    /// Starts a drag only for controllable ships; while targetToggled is set, LateUpdate moves the
    /// marker to the mouse.
    /// </summary>
    public virtual void ClickDown()
    {
        if (shipInfo.controllable)
        {
            speedPractical = 0;
            targetToggled = true;
        }
    }

    public virtual void ClickUp()
    {
        if (targetToggled)
        {
            targetToggled = false;

            //check underneath
            Transform followedTarget = CheckUnderneath();
            // Releasing over nothing ends any follow; releasing over a transform starts following
            // it inside CheckUnderneath.
            if (!followedTarget) StopFollowingTarget();

            // Pushes a marker dropped too close to the hull back out to graceLength.
            CheckDistance();
        }
    }

    public virtual void Update()
    {
        // Cleared every frame, so thrust from one frame's AddThrustPotential calls does not carry
        // over to the next.
        thrust = 0;

        //rediscover torque potential
        if (!thrusting) torquePotential = shipInfo.turnRate;
        else torquePotential = shipInfo.turnRate / shipInfo.turnReductionWhileMoving;

        // Rescales only on frames where the camera reports a zoom change.
        if (mainCameraController && mainCameraController.zoomChange)
        {
            float constanceFactor = mainCameraController.constanceFactor / 5 * navSymbolSize;
            transform.localScale = Vector3.one * constanceFactor;
            navSymbol.transform.localScale = Vector3.one * constanceFactor;
        }

        if (!(transform.localScale.x >= 1))
        {
            transform.localScale = Vector3.one;
            navSymbol.transform.localScale = Vector3.one;
        }


        //AI: follow a ship
        if (followTarget && waitTime > aiPersistence)
        {
            Ray rayT = new Ray(followTarget.position, origin - followTarget.position);
            transform.position = rayT.GetPoint(shipAI.followDistance);
            Vector3 pos = transform.position;
            transform.position = new Vector3(pos.x, pos.y, originalZ);


            //left or right personality
            Ray sideRay;

            if (shipAI.combatPreference == CombatPreferences.right)
            {
                // The side direction is the cross product of the target-to-hull offset and the
                // target's backward axis, which is perpendicular to both.
                sideRay = new Ray(followTarget.position, Vector3.Cross(followTarget.position - hull.position, -followTarget.forward).normalized);
                transform.position = sideRay.GetPoint(shipAI.GetPersonalSpace());
            }
            else if (shipAI.combatPreference == CombatPreferences.left)
            {
                sideRay = new Ray(followTarget.position, Vector3.Cross(ray.direction, hull.forward));
                transform.position = sideRay.GetPoint(shipAI.GetPersonalSpace());
            }

            waitTime = 0;
        }

        waitTime += Time.deltaTime;

    }

    public virtual void FixedUpdate()
    {
        //turn ship
        //move it forward...
        //grace: don't turn if you're close enough
        Vector3 localPosition = hull.InverseTransformPoint(transform.position);
        // A marker beyond ±turnGracePeriod sideways turns the hull toward that side. Inside the
        // band, a marker behind the hull (negative local x) still turns it one way. Example: local
        // (-3, 0.2) falls in the band with x < 0, giving torque of -10 * torquePotential.
        if (localPosition.y < -turnGracePeriod)
        {
            hull.rigidbody.AddTorque(Vector3.forward * torquePotential * -10);
        }
        else if (localPosition.y > turnGracePeriod)
        {
            hull.rigidbody.AddTorque(Vector3.forward * torquePotential * 10);
        }
        else if (localPosition.x < 0)
        {
            hull.rigidbody.AddTorque(Vector3.forward * torquePotential * -10);
        }



        //thrust
        int angleTolerance = 360;
        // Vector3.Angle returns at most 180, so the player value of 360 lets any heading pass,
        // while AI ships thrust only within 30° of the marker. -transform.forward points from the
        // hull toward the marker, because the marker looks at origin.
        if (!controlledByPlayer) angleTolerance = 30;

        if (!prohibitThrusting)
        {
            if (shipInfo.airplaneMode || Mathf.Abs(Vector3.Angle(hull.right, -transform.forward)) < angleTolerance)
            {

                //wait until we're TEMPORARILY within thrust range
                if (thrust < -0.3f || thrust > 0.3f)
                {
                    thrusting = true;
                    hull.rigidbody.AddRelativeForce(Vector3.right * thrust);
                }
                else thrusting = false;

            }
            else thrusting = false;

        }
        else thrusting = false;

    }

    public virtual void LateUpdate()
    {
        //Check at distance

        ray = new Ray(origin, transform.position - origin);
        properPosition = transform.position;
        properPosition.z = hull.position.z;

        //this is definitely not how it should be done...
        if (targetToggled)
        {
            // While dragging, the marker follows the mouse's world point flattened to originalZ,
            // and the engines stay on.
            transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);

            Vector3 pos = transform.position;
            transform.position = new Vector3(pos.x, pos.y, originalZ);

            SetEngineStatus(true);
        }
        else if (Vector3.Distance(transform.position, origin) > graceLength + 0.25f)
        {
            SetEngineStatus(true);
        }
        //airborne
        else if (!shipInfo.airplaneMode && !followTarget)
        {
            closePoint = ray.GetPoint(graceLength);
            transform.position = closePoint;
            SetEngineStatus(false);

        }

        transform.LookAt(origin);

        //link origin with hull
        origin = new Vector3(hull.position.x, hull.position.y, transform.position.z);

        PlotPointsTo(properPosition);

        //Time watcher
        if (followTarget && waitTime == Time.deltaTime)
        {
            Vector3 destinationTemp = ray.GetPoint(Vector3.Distance(origin, properPosition) / 3);
            PlotPointsTo(destinationTemp);
            transform.position = destinationTemp;

            Vector3 pos = transform.position;
            transform.position = new Vector3(pos.x, pos.y, originalZ);
        }

        line.SetWidth(transform.localScale.y * 0.75f, transform.localScale.y * 0.75f);

    }

    public virtual void OnDrawGizmos()
    {
        // Editor-only lines while following: white from origin to the marker, blue from the marker
        // to the target.
        if (followTarget)
        {
            Gizmos.color = Color.white;
            Gizmos.DrawLine(origin, properPosition);
            Gizmos.color = Color.blue;
            Gizmos.DrawLine(properPosition, followTarget.position);
        }
    }

    public virtual Transform CheckUnderneath()
    {
        // Casts from the mouse's world point along +z and takes the first hit, preferring its
        // rigidbody's transform over the collider's. The ship follows that transform unless it is
        // its own hull, and the transform is still returned, so ClickUp then leaves following
        // unchanged.
        Vector3 raycastOrigin = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        RaycastHit[] hits = Physics.RaycastAll(raycastOrigin, Vector3.forward, Mathf.Infinity, 4608);

        if (hits.Length > 0)
        {
            Transform hitTransform = null;
            if (hits[0].collider.attachedRigidbody) hitTransform = hits[0].collider.attachedRigidbody.transform;
            else hitTransform = hits[0].collider.transform;

            if (hitTransform != shipInfo.hull) FollowTarget(hitTransform);

            print("following " + hitTransform.gameObject.name);
            return hitTransform;

        }
        else return null;


    }

    //this exists so that the AI is more confident in its turning
    public virtual void CheckDistance()
    {
        //push the thing outside the graceLength if possible
        ray = new Ray(origin, transform.position - origin);
        // Example: with a grace of 6 and the marker 2 away, it moves to 6 along the same
        // direction, is flattened to originalZ and the line is redrawn.
        closePoint = ray.GetPoint(graceLength);
        if (Vector3.Distance(origin, transform.position) < graceLength)
        {
            transform.position = closePoint;

            Vector3 pos = transform.position;
            transform.position = new Vector3(pos.x, pos.y, originalZ);

            PlotPointsTo(transform.position);
        }
    }


    /// <summary>
    /// The line uses two positions: index 0 at origin and index 1 at the destination.
    /// </summary>
    public virtual void PlotPointsTo(Vector3 destination)
    {
        //nav line
        line.SetPosition(0, origin);
        line.SetPosition(1, destination);
    }



    public virtual void AddThrustPotential(float thrust)
    {
        this.thrust += thrust;
    }

    public virtual void AddTorquePotential(float potential)
    {
        // Adds the absolute value, so negative potentials also increase turning until Update
        // resets the value.
        torquePotential += Mathf.Abs(potential);
    }

    public virtual void SetEngineStatus(bool status)
    {
        foreach (component_engine engine in engineIterator) engine.SetStatus(status);
    }

    //changes color, at least for now
    public virtual void FollowTarget(Transform target)
    {
        // The line keeps its original start transparency but takes followColor, and the marker
        // mesh is tinted to match.
        Color modColor = followColor;
        modColor.a = originalStartColor.a;

        line.SetColors(modColor, followColor);

        VERTEXCOLORSET.Set(meshColor, followColor);

        followTarget = target;
    }

    public virtual void StopFollowingTarget()
    {
        line.SetColors(originalStartColor, originalEndColor);
        VERTEXCOLORSET.Set(meshColor, originalEndColor);

        followTarget = null;
    }

    public virtual void Startup()
    {
        prohibitThrusting = false;
    }

    public virtual void Stop()
    {
        // In airplane mode Stop has no effect, so thrust stays allowed.
        if (!shipInfo.airplaneMode) prohibitThrusting = true;
    }

    //engine stuff
    public virtual void RegisterNewEngine(component_engine engine)
    {
        // Duplicates are ignored; the iteration array is rebuilt either way.
        if (!registeredEngines.Contains(engine)) registeredEngines.Add(engine);

        registeredEngines.TrimToSize();
        engineIterator = (component_engine[])registeredEngines.ToArray(typeof(component_engine));

        // A registered engine shows the line again unless visibility was switched off.
        if (!neverShowLine)
        {
            this.renderer.enabled = true;
            line.enabled = true;

        }
    }

    public virtual void UnregisterEngine(component_engine engine)
    {
        registeredEngines.Remove(engine);
        registeredEngines.TrimToSize();
        engineIterator = (component_engine[])registeredEngines.ToArray(typeof(component_engine));

        // An AI ship left with no engines hides its line and symbol.
        if (!controlledByPlayer && engineIterator.Length < 1) StartCoroutine(ToggleVisibility(false));
    }

    //this is for powering the ship where you're gonna go, ultimately, not the centripetal powers of the side thruster
    public virtual void RegisterNewThruster(component_thruster thruster)
    {
        if (!registeredThrusters.Contains(thruster)) registeredThrusters.Add(thruster);

        registeredThrusters.TrimToSize();
        thrusterIterator = (component_thruster[])registeredThrusters.ToArray(typeof(component_thruster));
    }

    public virtual void UnregisterThruster(component_thruster thruster)
    {
        registeredThrusters.Remove(thruster);
        registeredThrusters.TrimToSize();
        thrusterIterator = (component_thruster[])registeredThrusters.ToArray(typeof(component_thruster));
    }

    public virtual void SetTurnGraceLength(float newLength)
    {
        turnGraceLength = newLength;
    }

    public virtual void OnDisable()
    {
        // The symbol is parented to the hull, so it is destroyed explicitly; when
        // ProjectInfo.docked is set, the whole marker object goes too.
        Destroy(navSymbol);

        //kill myself
        if (ProjectInfo.docked) Destroy(this.gameObject);
    }


    public virtual void SetTopBounds(Transform target)
    {
        // Moves and rotates the target as a side effect; Start restores the saved pose afterwards.
        // It falls back to the first child mesh if the target has none.
        target.position = Vector3.zero;
        target.rotation = Quaternion.identity;

        MeshFilter targetMesh = target.GetComponent(typeof(MeshFilter)) as MeshFilter;
        if (targetMesh) totalBounds = targetMesh.sharedMesh.bounds;
        else totalBounds = (target.GetComponentInChildren(typeof(MeshFilter)) as MeshFilter).sharedMesh.bounds;
    }

    //adds all of the childrens' bounds together
    public virtual void AddChildrenToBounds(Transform child)
    {
        foreach (Transform childTransform in child)
        {
            // Only layer 9 and 15 children are measured or recursed into; SelectShip uses these
            // two layers for visible and hidden hull parts.
            if (childTransform.gameObject.layer == 9 || childTransform.gameObject.layer == 15)
            {
                MeshFilter filter = childTransform.GetComponent(typeof(MeshFilter)) as MeshFilter;

                if (filter)
                {
                    Mesh childMesh = filter.sharedMesh;

                    // Transforms four corners of the child's local mesh bounds into world space
                    // and grows totalBounds to include them.
                    Vector3 vectorA = childTransform.TransformPoint(new Vector3(childMesh.bounds.center.x + childMesh.bounds.extents.x, childMesh.bounds.center.y + childMesh.bounds.extents.y, childMesh.bounds.center.z + childMesh.bounds.extents.z));
                    Vector3 vectorB = childTransform.TransformPoint(new Vector3(childMesh.bounds.center.x - childMesh.bounds.extents.x, childMesh.bounds.center.y - childMesh.bounds.extents.y, childMesh.bounds.center.z - childMesh.bounds.extents.z));
                    Vector3 vectorC = childTransform.TransformPoint(new Vector3(childMesh.bounds.center.x + childMesh.bounds.extents.x, childMesh.bounds.center.y - childMesh.bounds.extents.y, childMesh.bounds.center.z - childMesh.bounds.extents.z));
                    Vector3 vectorD = childTransform.TransformPoint(new Vector3(childMesh.bounds.center.x - childMesh.bounds.extents.x, childMesh.bounds.center.y + childMesh.bounds.extents.y, childMesh.bounds.center.z + childMesh.bounds.extents.z));

                    totalBounds.Encapsulate(vectorA);
                    totalBounds.Encapsulate(vectorB);
                    totalBounds.Encapsulate(vectorC);
                    totalBounds.Encapsulate(vectorD);

                }

                AddChildrenToBounds(childTransform);
            }
        }
    }

    // Changes whether to draw the line or not
    public virtual IEnumerator ToggleVisibility(bool status)
    {

        // If the symbol does not exist yet, waits one frame for it. An AI ship that has watchers
        // is then made visible instead.
        if (!navSymbol)
        {
            yield return null;

            if (!controlledByPlayer && shipInfo.GetWatchers().Count > 0) status = true;
        }

        // Visible: the symbol goes to layer 12, and the line returns only if an engine is
        // registered. Hidden: the symbol goes to layer 15, the renderers are disabled and
        // neverShowLine blocks re-enabling.
        if (status == true)
        {
            navSymbol.gameObject.layer = 12;

            neverShowLine = false;

            //separate because of Toggle's renderer stuff
            if (engineIterator.Length > 0 && !neverShowLine)
            {
                this.renderer.enabled = true;

                line.enabled = true;
            }

        }
        else
        {
            navSymbol.gameObject.layer = 15;

            neverShowLine = true;

            this.renderer.enabled = false;

            line.enabled = false;
        }


    }

    /// <summary>
    /// Hides the line and marker without changing the symbol's layer.
    /// </summary>
    public virtual void DontDrawMe()
    {
        this.renderer.enabled = false;
        line.enabled = false;

        neverShowLine = true;
    }

    public virtual Transform FollowTarget()
    {
        return followTarget;
    }
}
