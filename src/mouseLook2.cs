/// <summary>
/// First-person look that drives the camera and the object named First Person Controller. Awake
/// finds that object, and Start seeds HelpClass.perlinrandom and calls ResetRot, which takes the
/// starting angles, field of view and absolute limits from the transform. Each LateUpdate eases the
/// smoothed angles srX and srY toward mouse-driven targets and places the camera at the controller
/// plus camShift. It then turns the controller to the camera's yaw only, so pitch stays on the
/// camera. Zoom changes targetFOV, which LateUpdate eases toward.
/// </summary>
[System.Serializable]
public class mouseLook2 : UnityEngine.MonoBehaviour
{
    public bool readInput;
    private float xtargetRotation;
    private float ytargetRotation;
    public float xSensitivity;
    public float ySensitivity;
    public int smoothing;
    public UnityEngine.Vector2 maxYdeg;
    public UnityEngine.Vector2 maxXdeg;
    public UnityEngine.Vector3 camShift;
    private UnityEngine.GameObject fpc;
    private float srX;
    private float srY;
    private float orgFOV;
    private float targetFOV;
    private UnityEngine.Vector2 maxXdegCalc;
    private UnityEngine.Vector2 maxYdegCalc;
    					public mouseLook2()
    					{
            this.readInput = true;
            this.xSensitivity = 10;
            this.ySensitivity = 10;
            this.smoothing = 2;
            this.maxYdeg = new UnityEngine.Vector2(-60, 60);
            this.maxXdeg = new UnityEngine.Vector2(-360, 360);
        }
        
        public virtual void Awake()
        {
            // Found by exact object name; if none exists, fpc stays null and LateUpdate leaves the
            // controller alone.
            this.fpc = UnityEngine.GameObject.Find("First Person Controller");
            // Takes the placed angles before OnEnable writes them back to the transform.
            this.ResetRot();
        }
        
        public virtual void Start()
        {
            // Sets the static HelpClass.perlinrandom to three random values in 0..65535 before the
            // first LateUpdate.
            HelpClass.perlinrandom = new UnityEngine.Vector3(UnityEngine.Random.Range(0, 65535f), UnityEngine.Random.Range(0, 65535f), UnityEngine.Random.Range(0, 65535f));
            this.ResetRot();
        }
        
        public virtual void OnEnable()
        {
            this.transform.rotation = UnityEngine.Quaternion.Euler(this.srY, this.srX, 0);
        }
        
        public virtual void ResetRot()
        {
            this.orgFOV = this.camera.fieldOfView;
            this.targetFOV = this.orgFOV;
            this.srX = this.transform.rotation.eulerAngles.y;
            this.srY = this.transform.rotation.eulerAngles.x;
            // Taken as -180..180, so a camera pitched up reads -10 and not 350.
            if (this.srX > 180)
                this.srX -= 360;
            if (this.srY > 180)
                this.srY -= 360;
            this.xtargetRotation = this.srX;
            this.ytargetRotation = this.srY;
            // Limits are the starting angle plus maxXdeg or maxYdeg with no ±360 bound: srX 90
            // gives maxXdegCalc (-270, 450).
            this.maxXdegCalc = new UnityEngine.Vector2(this.srX + this.maxXdeg.x, this.srX + this.maxXdeg.y);
            this.maxYdegCalc = new UnityEngine.Vector2(this.srY + this.maxYdeg.x, this.srY + this.maxYdeg.y);
        }
        
        public virtual void Zoom(bool zoomIn)
        {
            if (zoomIn)
                this.targetFOV = 40;
            else
                this.targetFOV = this.orgFOV;
        }
        
        public virtual void LateUpdate()
        {
            // F11 writes a screenshot named from the current time, then Debug.Break pauses play in
            // the editor.
            if (UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.F11))
            {
                UnityEngine.Application.CaptureScreenshot(System.DateTime.Now.ToString("dd-MM-yyyy_HH-mm-ss") + ".png");
                UnityEngine.Debug.Break();
            }
            float yInput;
            yInput = default(float);
            if (this.readInput)
                if (!GameSettings.invertMouse)
                    yInput = UnityEngine.Input.GetAxis("Mouse Y") * this.ySensitivity * (GameSettings.mouseSens * 0.2f);
                    else
                    yInput = -UnityEngine.Input.GetAxis("Mouse Y") * this.ySensitivity * (GameSettings.mouseSens * 0.2f);
            ;
            // Mouse Y, scaled by sensitivity and inverted by invertMouse, is capped at 10 degrees
            // per frame and subtracted because a positive Euler x pitches down.
            yInput = UnityEngine.Mathf.Clamp(yInput, -10, 10);
            this.ytargetRotation += -yInput;
            this.ytargetRotation %= 360;
            this.ytargetRotation = UnityEngine.Mathf.Clamp(this.ytargetRotation, this.maxYdegCalc.x, this.maxYdegCalc.y);
            float xInput;
            xInput = default(float);
            if (this.readInput)
                xInput = UnityEngine.Input.GetAxis("Mouse X") * this.xSensitivity * (GameSettings.mouseSens * 0.2f);
            xInput = UnityEngine.Mathf.Clamp(xInput, -10, 10);
            this.xtargetRotation += xInput;
            // The yaw target wraps by %= 360 before clamping; the remainder keeps its sign, so
            // -370 becomes -10.
            this.xtargetRotation %= 360;
            this.xtargetRotation = UnityEngine.Mathf.Clamp(this.xtargetRotation, this.maxXdegCalc.x, this.maxXdegCalc.y);
            // Head-bob noise is zeroed when headBob is off; its x, z and y parts become yaw, pitch
            // and roll offsets, with no damping while zoomed.
            UnityEngine.Vector3 noise = UnityEngine.Vector3.Scale(HelpClass.Noise(0.5f), new UnityEngine.Vector3(1, 1, 1));
            if (!GameSettings.headBob)
                noise = UnityEngine.Vector3.zero;
            float noiseYaw = noise.x;
            float noisePitch = noise.z;
            float noiseRoll = noise.y;
            if (GameSettings.mouseSmooth)
            {
                // LerpAngle closes deltaTime*25/smoothing of the gap each frame, about 0.21 at 60
                // frames per second with smoothing 2, or deltaTime*70/smoothing, about 0.58,
                // without mouse smoothing.
                this.srX = UnityEngine.Mathf.LerpAngle(this.srX, this.xtargetRotation, UnityEngine.Time.deltaTime * 25 / this.smoothing);
                this.srY = UnityEngine.Mathf.LerpAngle(this.srY, this.ytargetRotation + noisePitch, UnityEngine.Time.deltaTime * 25 / this.smoothing);
            }
            else
            {
                this.srX = UnityEngine.Mathf.LerpAngle(this.srX, this.xtargetRotation, UnityEngine.Time.deltaTime * 70 / this.smoothing);
                this.srY = UnityEngine.Mathf.LerpAngle(this.srY, this.ytargetRotation + noisePitch, UnityEngine.Time.deltaTime * 70 / this.smoothing);
            }
            this.camera.fieldOfView = UnityEngine.Mathf.Lerp(this.camera.fieldOfView, this.targetFOV, UnityEngine.Time.deltaTime * 10);
            // Without a controller, camShift is added to the camera's current position every
            // frame, so a nonzero camShift keeps moving it.
            if (this.fpc)
                this.transform.position = this.fpc.transform.position + this.camShift;
            else
                this.transform.position = this.transform.position + this.camShift;
            if (GameSettings.mouseSmooth)
                this.transform.rotation = UnityEngine.Quaternion.Lerp(this.transform.rotation, UnityEngine.Quaternion.Euler(this.srY + noisePitch, this.srX + noiseYaw, noiseRoll), UnityEngine.Time.deltaTime * 15f);
            else
                this.transform.rotation = UnityEngine.Quaternion.Euler(this.srY + noisePitch, this.srX + noiseYaw, noiseRoll);
            // Only yaw goes to the controller; the camera keeps the pitch and roll.
            if (this.fpc)
                this.fpc.transform.rotation = UnityEngine.Quaternion.Euler(0, this.srX + noiseYaw, 0);
        }
    }
