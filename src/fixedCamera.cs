/// <summary>
/// Keeps the camera on the anchor transform pos and turns it by mouse look, with optional head-bob
/// noise and a field-of-view zoom. OnEnable must run first: it takes the starting yaw and pitch
/// from pos and turns the relative limits maxXdeg and maxYdeg into absolute ones. Each LateUpdate
/// then moves the target angles by clamped mouse input and eases the smoothed angles srX and srY
/// toward them. It also eases position and field of view and writes the final rotation. Zoom only
/// changes targetFOV, which LateUpdate eases toward.
/// </summary>
[System.Serializable]
public class fixedCamera : UnityEngine.MonoBehaviour
{
    public bool readInput;
    public bool noSmooth;
    public UnityEngine.Transform pos;
    private float xtargetRotation;
    private float ytargetRotation;
    public float xSensitivity;
    public float ySensitivity;
    public int smoothing;
    private float srX;
    private float srY;
    private float orgFOV;
    private float targetFOV;
    public UnityEngine.Vector2 maxYdeg;
    public UnityEngine.Vector2 maxXdeg;
    					/// <summary>
    					/// Absolute limits set in OnEnable from the starting angle plus maxXdeg or
    					/// maxYdeg; LateUpdate clamps the target angles to them.
    					/// </summary>
    					private UnityEngine.Vector2 maxXdegCalc;
    					private UnityEngine.Vector2 maxYdegCalc;
    					public fixedCamera()
    					{
            this.readInput = true;
            this.xSensitivity = 8;
            this.ySensitivity = 8;
            this.smoothing = 2;
            this.maxYdeg = new UnityEngine.Vector2(-60, 60);
            this.maxXdeg = new UnityEngine.Vector2(-360, 360);
        }
        
        public virtual void OnEnable()
        {
            this.srX = this.pos.rotation.eulerAngles.y;
            this.srY = this.pos.rotation.eulerAngles.x;
            // Taken as -180..180, so an anchor pitched up reads -20 and not 340.
            if (this.srX > 180)
                this.srX -= 360;
            if (this.srY > 180)
                this.srY -= 360;
            this.xtargetRotation = this.srX;
            this.ytargetRotation = this.srY;
            // Limits are relative to the starting angle and then held within ±360: with srY 20 and
            // maxYdeg (-60, 60), maxYdegCalc is (-40, 80); with srX -10 and maxXdeg (-360, 360) it
            // is (-360, 350).
            this.maxXdegCalc = new UnityEngine.Vector2(UnityEngine.Mathf.Clamp(this.srX + this.maxXdeg.x, -360, 360), UnityEngine.Mathf.Clamp(this.srX + this.maxXdeg.y, -360, 360));
            this.maxYdegCalc = new UnityEngine.Vector2(UnityEngine.Mathf.Clamp(this.srY + this.maxYdeg.x, -360, 360), UnityEngine.Mathf.Clamp(this.srY + this.maxYdeg.y, -360, 360));
            // Stored so Zoom(false) can return to the starting field of view; needs a Camera on
            // this object.
            this.orgFOV = this.camera.fieldOfView;
            this.targetFOV = this.orgFOV;
        }
        
        /// <summary>
        /// Wraps by 360 at most once, then clamps: ClampAngle(-370, -80, 80) gives -10.
        /// </summary>
        public virtual float ClampAngle(float angle, float min, float max)
        {
            if (!(angle >= -360))
                angle += 360;
            if (!(angle <= 360))
                angle -= 360;
            return UnityEngine.Mathf.Clamp(angle, min, max);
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
            float yInput;
            yInput = default(float);
            // Mouse Y is scaled by ySensitivity and a fifth of GameSettings.mouseSens, and negated
            // when invertMouse is set; with mouseSens 5, ySensitivity 8 and an axis value of 0.5
            // the step is 4 degrees.
            if (this.readInput)
                if (!GameSettings.invertMouse)
                    yInput = UnityEngine.Input.GetAxis("Mouse Y") * this.ySensitivity * (GameSettings.mouseSens * 0.2f);
                    else
                    yInput = -UnityEngine.Input.GetAxis("Mouse Y") * this.ySensitivity * (GameSettings.mouseSens * 0.2f);
            ;
            // Caps the change at 10 degrees per frame, so a large mouse jump cannot swing the
            // target far in one frame.
            yInput = UnityEngine.Mathf.Clamp(yInput, -10, 10);
            // Subtracted because a positive Euler x pitches the camera down, so moving the mouse
            // up lowers the pitch angle.
            this.ytargetRotation += -yInput;
            this.ytargetRotation %= 360;
            this.ytargetRotation = UnityEngine.Mathf.Clamp(this.ytargetRotation, this.maxYdegCalc.x, this.maxYdegCalc.y);
            float xInput;
            xInput = default(float);
            if (this.readInput)
                xInput = UnityEngine.Input.GetAxis("Mouse X") * this.xSensitivity * (GameSettings.mouseSens * 0.2f);
            xInput = UnityEngine.Mathf.Clamp(xInput, -10, 10);
            this.xtargetRotation += xInput;
            this.xtargetRotation = UnityEngine.Mathf.Clamp(this.xtargetRotation, this.maxXdegCalc.x, this.maxXdegCalc.y);
            UnityEngine.Vector3 noise = UnityEngine.Vector3.Scale(HelpClass.Noise(0.5f), new UnityEngine.Vector3(1, 1, 1));
            if (!GameSettings.headBob)
                noise = UnityEngine.Vector3.zero;
            // When zoomed below the starting field of view the bob is cut to a fifth; if orgFOV is
            // 40 or less, Zoom(true) does not lower targetFOV and the bob stays full.
            if (!(this.targetFOV >= this.orgFOV))
                noise *= 0.2f;
            float noiseYaw = noise.x;
            float noisePitch = noise.z;
            float noiseRoll = noise.y;
            if (GameSettings.mouseSmooth)
            {
                // LerpAngle closes deltaTime*25/smoothing of the shortest gap each frame, about
                // 0.21 at 60 frames per second with smoothing 2, while the branch below uses 70
                // for about 0.58; the fraction is capped at 1, so a smoothing of 0 snaps straight
                // to the target.
                this.srX = UnityEngine.Mathf.LerpAngle(this.srX, this.xtargetRotation, UnityEngine.Time.deltaTime * 25 / this.smoothing);
                this.srY = UnityEngine.Mathf.LerpAngle(this.srY, this.ytargetRotation + noisePitch, UnityEngine.Time.deltaTime * 25 / this.smoothing);
            }
            else
            {
                this.srX = UnityEngine.Mathf.LerpAngle(this.srX, this.xtargetRotation, UnityEngine.Time.deltaTime * 70 / this.smoothing);
                this.srY = UnityEngine.Mathf.LerpAngle(this.srY, this.ytargetRotation + noisePitch, UnityEngine.Time.deltaTime * 70 / this.smoothing);
            }
            this.camera.fieldOfView = UnityEngine.Mathf.Lerp(this.camera.fieldOfView, this.targetFOV, UnityEngine.Time.deltaTime * 10);
            // With noSmooth off the camera trails pos, closing about 8% of the gap per frame at 60
            // frames per second.
            if (!this.noSmooth)
                this.transform.position = UnityEngine.Vector3.Lerp(this.transform.position, this.pos.position, UnityEngine.Time.deltaTime * 5);
            else
                this.transform.position = this.pos.position;
            // With mouse smoothing, a second ease at deltaTime*15 is laid over the angle easing;
            // otherwise the rotation is written directly.
            if (GameSettings.mouseSmooth)
                this.transform.rotation = UnityEngine.Quaternion.Lerp(this.transform.rotation, UnityEngine.Quaternion.Euler(this.srY + noisePitch, this.srX + noiseYaw, noiseRoll), UnityEngine.Time.deltaTime * 15f);
            else
                this.transform.rotation = UnityEngine.Quaternion.Euler(this.srY + noisePitch, this.srX + noiseYaw, noiseRoll);
        }
    }
