using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Tracks every active pointer (one per touch, or one for the mouse drag), draws the slice trail
/// and sends Cut and Finger* messages to objects on the two masked layers.
/// </summary>
[AddComponentMenu("Utility/Finger Manager")]
public class SliceManager : MonoBehaviour {
    
	public List<Finger> fingers = new List<Finger>();

    private LayerMask mask;

    // In mouse mode this is set when we are dragging
    bool mouseDragging;

    public ParticleEmitter particles;       // Particles that are emitted to indicate that something was cut, and where
    public ParticleEmitter bloodParticles;
    public ParticleEmitter fleshParticles;

    /// <summary>
    /// These statics let the static Project/Emit helpers use the prefabs assigned on an instance.
    /// They hold whatever the last started SliceManager assigned.
    /// </summary>
    protected static ParticleEmitter bloodParticlesActual;
    protected static ParticleEmitter fleshParticlesActual;
    protected float particlesCounter;

    private Camera mainCamera;          // The camera that is used to render the slices. We need to use the same camera to transform points from screen coordinates into world space

    public string layerMaskName = "Breakables"; // Mask to use, default
    public string layerMaskName2 = "TopLayerUI"; // Second mask to use
    protected float particlesRate = 0.0167f;     // Particle emitting rate

    protected float soundCooldown = 0.1f;   // Cooldown that prevents sound spam

    public Color cutColor;          // Color of the slice "line" when it can cut        
    public Color passiveColor;      // Color of the slice "line" when it doesn't cut
    protected Color currentColor;   // Internal

    private Vector3 lastInputPosition = Vector3.zero;

    public Projector bloodSprayProjectorPrefab;
    protected static Projector bloodSprayProjectorPrefabActual;

    private static Vector3 inputVelocity = Vector3.zero;            // Current input velocity. Used by blood to realistically spread to different directions.
    protected static float cutSpeed = 0;    // Current cut speed
    public LineRenderer sliceTrail;         // A reference to a "LineRenderer" for the slice trail

	void Start () {

        // Store prefab
        bloodSprayProjectorPrefabActual = bloodSprayProjectorPrefab;
        fleshParticlesActual = fleshParticles;
        bloodParticlesActual = bloodParticles;

        slicePoints = new List<Vector3>();
        sliceTimes = new List<float>();


        int layer1 = LayerMask.NameToLayer(layerMaskName);      // Mask 1
        int layer2 = LayerMask.NameToLayer(layerMaskName2);     // Mask 2
        // Both layers are combined into one bitmask. If a name is not defined, NameToLayer returns
        // -1, and the shift then sets the top bit instead of a real layer.
        mask = (1 << layer1) | (1 << layer2);
        
        // The same camera must both draw the trail and convert screen points, or the trail and the
        // ray hits will not line up.
        if (camera != null) mainCamera = camera;     // Use the camera this component is attached to
        else mainCamera = Camera.main;               // Else use the main camera

    }

    // Static function that projects a blood decal into the world in a specific position
    public static void ProjectBlood(Vector3 position, int count) {
    
        for (int i = 0; i < count; i++) {

            Projector p; 

            p = Instantiate(bloodSprayProjectorPrefabActual) as Projector;

            Transform t = p.transform;
            t.position = position;

            // With a known input velocity, the decal is aimed along the swipe, scaled by 3, plus a
            // jitter of ±5 per axis. At rest it falls back to a ±1 random direction.
            if (inputVelocity.sqrMagnitude > 0) {      // Trust the velocity
                t.LookAt(position + inputVelocity*3 + new Vector3((-5f + Random.value*10f), (-5f + Random.value*10f), (-5f + Random.value*10f)));
            }
            else {                                      // Just throw it in a random direction
                t.LookAt(position + new Vector3((-1f + Random.value*2f), (-1f + Random.value*2f), (-1f + Random.value*2f)));
            }
            
        }
        
    }

    public static void EmitBlood(Vector3 pos, int count)
    {
        // The single shared emitter is moved to the position and then emitted from, so calls in
        // the same frame each emit at their own position.
        bloodParticlesActual.transform.position = pos;
        bloodParticlesActual.Emit(count);

    }

    public static void EmitFlesh(Vector3 pos, int count)
    {
        fleshParticlesActual.transform.position = pos;
        fleshParticlesActual.Emit(count);
    }

    private Vector3 ClampMousePosition(Vector3 mousePos)
    {
        // This keeps rays 14 px inside the screen edges. For example, on a 1024 wide screen x
        // stays within 14..1010.
        mousePos.x = Mathf.Clamp(mousePos.x, 14, Screen.width-14);
        mousePos.y = Mathf.Clamp(mousePos.y, 14, Screen.height-14);

        return mousePos;
    }

    // How long in sec a trail point lives
    private float trailTime;
    private List<Vector3> slicePoints;
    private List<float> sliceTimes;

    protected void RunTrail()
    {
        // Trail points older than trailTime are dropped from the front. Both lists are kept
        // index-aligned, so they must always be removed together.
        while (sliceTimes.Count > 0 && sliceTimes[0] < Time.time - trailTime)
        {
            sliceTimes.RemoveAt(0);
            slicePoints.RemoveAt(0);
        }

        BuildTrail();

    }

    protected void BuildTrail()
    {
        // The vertex count is reset every frame, so an empty list hides the line without disabling
        // it.
        sliceTrail.SetVertexCount(slicePoints.Count);

        for (int i = 0; i < slicePoints.Count; i++) sliceTrail.SetPosition(i, slicePoints[i]);
    }

    // We are cutting, so see if something is within the slice zone
    protected void CutThings(Vector3 screenPosition, Vector3 velocity)
    {
        
        Vector3 cutDelta = screenPosition - lastInputPosition;       // Screen distance mouse (finger) travelled since the last frame

        // Samples the path between the last and current position so fast swipes do not skip
        // objects. One sample is taken per 4 px, capped at 50. A 100 px move gives 26 samples.
        float cutDeltaMag = cutDelta.magnitude;

        // Divide movement distance by 4 rounded down
        // For particles to look good, we must instantiate each of them as they would be nonstop
        // So we need to do this ( defines how smooth it will be displayed )
        
        int countNo = Mathf.Clamp((int)(1+cutDeltaMag/4), 1, 50);       

        for (int i = 0; i < countNo; i++) {      // do actual ray casting with shorter distance each time
            // With i from 0 to countNo-1, samples step back from the current point toward the last
            // one but never reach lastInputPosition itself.
            Vector3 p = (screenPosition - cutDelta * i / countNo);

            // Slice handler

            Vector3 worldPoint = mainCamera.ScreenToWorldPoint(new Vector3(p.x, p.y, 0.5f));
            // The trail and particles appear to live in camera-local space, so world points are
            // converted into that space at 0.5 units in front of the camera.
            Vector3 viewPort = mainCamera.transform.InverseTransformPoint(worldPoint);

            particles.Emit(
                            viewPort,                   // position
                            Vector3.up * 0.02f + UnityEngine.Random.onUnitSphere*0.1f,     // velocity
                            0.004f,                        // size
                            0.1f + UnityEngine.Random.value * 0.3f,          // time
                            Color.white                 // color
                            );
            
            Ray r = mainCamera.ScreenPointToRay(ClampMousePosition(p));
            
            
            // Cut rays reach only 18 units, unlike the 1000 used for finger rays, so only near
            // objects are cut. An object hit by several samples gets Cut several times.
            RaycastHit[] hits = Physics.RaycastAll(r, 18, mask);
        
            foreach (RaycastHit h in hits) {

                GameObject g = h.collider.gameObject;
                g.SendMessage("Cut", h.point, SendMessageOptions.DontRequireReceiver);
            }
            
        }
       
    }

    void Update () {

        float deltaTime = Time.deltaTime;

        soundCooldown -= deltaTime;

        if (mouseDragging) {

            if (sliceTrail.renderer.enabled == false) sliceTrail.renderer.enabled = true;


            // The "* 0f" term means trailTime only gets clamped here, to between 0.05 and 0.3 +
            // sqrt(point count). With 16 points the upper bound is 4.3.
            trailTime = Mathf.Clamp(trailTime + Time.deltaTime * 0f, 0.05f, 0.3f + Mathf.Sqrt(slicePoints.Count) * 1f );
            
            Ray r = mainCamera.ScreenPointToRay(ClampMousePosition(Input.mousePosition));

            // Also move fingers
            RaycastHit[] hits = Physics.RaycastAll(r, 1000, mask);

            for (int i = 0; i < fingers.Count; i++) {
                
                Finger f = fingers[i];

                // Move all colliders that this finger had collided with
                foreach (Collider collider in f.colliders)
                {
                    if (collider == null) continue;
                    GameObject g = collider.gameObject;
                    // FingerMove in mouse mode carries the screen position and goes only to
                    // colliders hit at FingerBegin, not to what is under the cursor now.
                    g.SendMessage("FingerMove", ClampMousePosition(Input.mousePosition), SendMessageOptions.DontRequireReceiver);
                }

            }

            // Effects trigger based on velocity change
            var difVelocity = Input.mousePosition - lastInputPosition;

            // inputVelocity is a decaying average: about 6/s decay while dragging and 2/s after
            // release. It is shared statically with ProjectBlood.
            inputVelocity *= (1 - deltaTime * 6);
            inputVelocity += (Input.mousePosition - lastInputPosition) *deltaTime;

            // The swipe sound fires when this frame's movement squared exceeds 500 times the
            // smoothed velocity squared, which catches sudden starts or jerks.
            if (soundCooldown <= 0 && difVelocity.sqrMagnitude > inputVelocity.sqrMagnitude * 500) {
                Sound.PlaySound(SoundType.Swipe, 0.3f);
                soundCooldown = 0.1f + Random.value * 0.1f;
            }

            Vector3 center = mainCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0.5f));
            Vector3 worldPoint = mainCamera.transform.InverseTransformPoint(center);


            if (slicePoints.Count > 0) {

                // A new point is added only after moving more than 0.005 camera-space units.
                // Otherwise the last point's time is refreshed so a held pointer keeps its trail
                // alive.
                if ((worldPoint - slicePoints[slicePoints.Count-1]).magnitude > 0.005f) {
                
                    Vector3 lastV3 = mainCamera.ScreenToWorldPoint(new Vector3(lastInputPosition.x, lastInputPosition.y, 0.5f));
                    Vector3 last = mainCamera.transform.InverseTransformPoint(lastV3);
                    Vector3 velc = worldPoint - last;

                    sliceTimes.Add(Time.time);
                    slicePoints.Add(worldPoint);

                    cutSpeed = velc.magnitude;

                    // Cutting needs a speed above 0.02 camera-space units per frame. The same
                    // threshold picks the trail color below.
                    if(cutSpeed > 0.02f) CutThings(Input.mousePosition, velc);      // Cut things behind the screen position on impact

                }
                else {
                    sliceTimes[sliceTimes.Count-1] = Time.time;
                }
                
            }
            else {
                sliceTimes.Add(Time.time);
                slicePoints.Add(worldPoint);
            }

            // Build color based on cutting or not
            if (cutSpeed > 0.02f) currentColor = currentColor * (1f-deltaTime * 5) + cutColor * (deltaTime * 5);
            else currentColor = currentColor * (1f-deltaTime * 5) + passiveColor * (deltaTime * 5);

            // The color blends toward its target at a rate of 5/s. This depends on frame time and
            // assumes deltaTime is below 0.2.
            sliceTrail.SetColors(currentColor, currentColor);
            
            if (Input.mousePosition != lastInputPosition && cutSpeed > 0.02f)
            {
                particlesCounter += deltaTime;
                // This counter only wraps around and is not read elsewhere.
                if (particlesCounter >= particlesRate) particlesCounter -= particlesRate;
            }

            lastInputPosition = Input.mousePosition;
        }
        else {
            // After release, the trail keeps fading for trailTime seconds and is hidden once that
            // reaches 0.
            trailTime = Mathf.Clamp(trailTime - deltaTime, 0, 2);
            if (trailTime <= 0) sliceTrail.renderer.enabled = false;
            inputVelocity *= (1 - deltaTime * 2);
        }

        // Mouse input is used everywhere except on iPhone
        
        if (Application.platform != RuntimePlatform.IPhonePlayer) {
            if (Input.GetButtonDown ("Fire1")) {
                
                lastInputPosition = Vector3.zero;
                // Resetting to the press position stops the first drag frame from reading a jump
                // from the old position as a cut.
                lastInputPosition = Input.mousePosition;
                trailTime = 0.3f;
               
                mouseDragging = true;

                Finger f = new Finger();

                Ray ray = mainCamera.ScreenPointToRay(ClampMousePosition(Input.mousePosition));
                
                RaycastHit[] hits = Physics.RaycastAll(ray, 1000, mask);

                foreach (RaycastHit h in hits)
                {
                    f.colliders.Add(h.collider);
                    GameObject g = h.collider.gameObject;

                    g.SendMessage("FingerBegin", ClampMousePosition(Input.mousePosition), SendMessageOptions.DontRequireReceiver);
                }

                fingers.Add(f);
            }
            else if (Input.GetButtonUp("Fire1")) {

                Ray ray = mainCamera.ScreenPointToRay(ClampMousePosition(Input.mousePosition));
                RaycastHit[] hits = Physics.RaycastAll(ray, 1000, mask);

                mouseDragging = false;

                int i = 0;
                // Every finger, including touch fingers, is ended on mouse up. The loop never
                // increments i because each pass removes the current finger by swapping in the
                // last one, until the list is empty.
                while (i < fingers.Count) {
                    Finger f = fingers[i];

                    foreach (Collider collider in f.colliders)
                    {
                        if (collider == null) continue;
                        // We want to find collider that matches any of the hits
                        bool cancelled = true;

                        foreach (RaycastHit h in hits)
                        {
                            if (h.collider == collider)
                            {
                                cancelled = false;
                                GameObject g = collider.gameObject;
                                // FingerEnd goes only to colliders still under the pointer on
                                // release, with the hit point. The others get FingerCancel with
                                // the screen position.
                                g.SendMessage("FingerEnd", h.point, SendMessageOptions.DontRequireReceiver);
                            }
                        }

                        if (cancelled)
                        {
                            GameObject g = collider.gameObject;
                            g.SendMessage("FingerCancel", ClampMousePosition(Input.mousePosition), SendMessageOptions.DontRequireReceiver);
                        }

                    }
                    // Remove the finger by swapping in the last one
                    fingers[i] = fingers[fingers.Count - 1];
                    fingers.RemoveAt(fingers.Count - 1);
                }
            }
       }

        foreach (Touch touch in Input.touches) {
            // In case of a begin event, add the finger to our list
            if (touch.phase == TouchPhase.Began) {
                Finger f = new Finger();
                f.touch = touch;
                // Touch rays use the raw touch position, without the 14 px clamp used for the
                // mouse.
                Ray ray = mainCamera.ScreenPointToRay(touch.position);
                RaycastHit[] hits = Physics.RaycastAll(ray, 1000, mask);
                
                foreach (RaycastHit h in hits)
                {
                    f.colliders.Add(h.collider);
                    GameObject g = h.collider.gameObject;
                    g.SendMessage ("FingerBegin", touch.position, SendMessageOptions.DontRequireReceiver);
                }
                
                fingers.Add(f);
            }
            // In case of a move event, update the finger position with the same touch
            else if (touch.phase == TouchPhase.Moved) {

                // The ray built here from the mouse position is not used. The move is sent to
                // colliders recorded at FingerBegin.
                Ray ray = mainCamera.ScreenPointToRay(ClampMousePosition(Input.mousePosition));
                RaycastHit[] hits = Physics.RaycastAll(ray, 1000, mask);

                for (int i = 0; i < fingers.Count; i++) {
                    Finger f = fingers[i];
                    if (f.touch.fingerId == touch.fingerId) {

                        f.moved = true;

                        foreach (Collider collider in f.colliders)
                        {
                            if (collider == null) continue;
                            GameObject g = collider.gameObject;
                            f.touch = touch;
                            g.SendMessage("FingerMove", touch.position, SendMessageOptions.DontRequireReceiver);
                        }

                        
                    }
                   
                }
            }
            // In case of an end or cancel event, notify the colliders and remove the finger
            else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
                
                Ray ray = mainCamera.ScreenPointToRay(touch.position);
                RaycastHit[] hits = Physics.RaycastAll(ray, 1000, mask);

                int i = 0;
                // i only advances when a finger does not match, because a removal swaps a new
                // finger into slot i that still has to be checked.
                while (i < fingers.Count) {
                    Finger f = fingers[i];

                    if (f.touch.fingerId == touch.fingerId) {
                        
                        foreach (Collider collider in f.colliders)
                        {
                            if (collider == null) continue;

                            f.touch = touch;
                            
                            // We want to find collider that matches any of the hits
                            bool cancelled = true;
                            
                            foreach (RaycastHit h in hits) {
                                if (h.collider == collider) {
                                    cancelled = false;
                                    GameObject g = collider.gameObject;
                                    g.SendMessage ("FingerEnd", h.point, SendMessageOptions.DontRequireReceiver);
                                }
                            }

                            if (cancelled)
                            {
                                GameObject g = collider.gameObject;
                                g.SendMessage("FingerCancel", touch.position, SendMessageOptions.DontRequireReceiver);
                            }

                        }

                        fingers[i] = fingers[fingers.Count-1];
                        fingers.RemoveAt(fingers.Count-1);
                    }
                    else {
                        i++;
                    }
                }
            }
        }
     

        // Do trail
        RunTrail();

	}

}
