/// <summary>
/// Orbits the camera around the bounds centre of target's renderer, steered by movement keys and
/// zoomed by scroll wheel or Q and E. Init, run from OnEnable, derives starting yaw xDeg and pitch
/// yDeg from the current transform and records the field of view. Each LateUpdate turns key input
/// into angle changes, clamps pitch and eases the rotation toward the desired one. It then changes
/// desiredDistance, calls GameScript.Get().SaveZoom() when it changed, and places the camera that
/// far behind the target along the eased rotation. GetDistance and SetDistance read and write
/// desiredDistance, which the next LateUpdate clamps and eases toward.
/// </summary>
[System.Serializable]
public class maxCamera : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// When set, key and zoom input are ignored, but the camera still clamps, eases and follows the
    /// target.
    /// </summary>
    public bool block;
    public UnityEngine.Transform target;
    public UnityEngine.Vector3 offsetMovement;
    public UnityEngine.Vector3 targetOffset;
    public float distance;
    public float maxDistance;
    public float minDistance;
    public float xSpeed;
    public float ySpeed;
    public int yMinLimit;
    public int yMaxLimit;
    public float panSpeed;
    public float zoomDampening;
    public float lerpTime;
    private float xDeg;
    private float yDeg;
    private float currentDistance;
    /// <summary>
    /// Distance the camera eases toward; clamped to minDistance..maxDistance every LateUpdate, so
    /// SetDistance may pass any value.
    /// </summary>
    public float desiredDistance;
    private UnityEngine.Quaternion currentRotation;
    private UnityEngine.Quaternion desiredRotation;
    private UnityEngine.Quaternion rotation;
    private UnityEngine.Vector3 position;
    private float orgFOV;
    private float targetFOV;
    /// <summary>
    /// True when the starting forward vector points upward; it mirrors the pitch limits.
    /// </summary>
    private bool LookFromDown;
    					public maxCamera()
    					{
            this.distance = 5f;
            this.maxDistance = 20;
            this.minDistance = 0.6f;
            this.xSpeed = 200f;
            this.ySpeed = 200f;
            this.yMinLimit = -80;
            this.yMaxLimit = 80;
            this.panSpeed = 0.3f;
            this.zoomDampening = 5f;
            this.lerpTime = 10f;
        }
        
        public virtual void OnEnable()
        {
            this.Init();
        }
        
        public virtual float GetDistance()
        {
            return this.desiredDistance;
        }
        
        public virtual void SetDistance(float zoom)
        {
            this.desiredDistance = zoom;
        }
        
        public virtual void Zoom(bool zoomIn)
        {
            if (zoomIn)
                this.targetFOV = 40;
            else
                this.targetFOV = this.orgFOV;
        }
        
        public virtual void Init()
        {
            this.currentDistance = this.distance;
            this.desiredDistance = this.distance;
            this.position = this.transform.position;
            this.rotation = this.transform.rotation;
            this.currentRotation = this.transform.rotation;
            this.desiredRotation = this.transform.rotation;
            // Yaw and pitch start as unsigned angles from 0 to 180 between world and local axes
            // and get their sign below: a forward with positive x keeps xDeg positive, and a
            // forward pointing upward negates yDeg.
            this.xDeg = UnityEngine.Vector3.Angle(UnityEngine.Vector3.right, this.transform.right);
            this.yDeg = UnityEngine.Vector3.Angle(UnityEngine.Vector3.up, this.transform.up);
            if (!(UnityEngine.Vector3.Dot(UnityEngine.Vector3.up, this.transform.forward) <= 0))
                this.LookFromDown = true;
            else
                this.LookFromDown = false;
            bool lookRight;
            lookRight = default(bool);
            if (!(UnityEngine.Vector3.Dot(UnityEngine.Vector3.right, this.transform.forward) <= 0))
                lookRight = true;
            else
                lookRight = false;
            if (this.LookFromDown)
                this.yDeg = -this.yDeg;
            if (!lookRight)
                this.xDeg = -this.xDeg;
            this.orgFOV = this.camera.fieldOfView;
            this.targetFOV = this.orgFOV;
        }
        
        public virtual void LateUpdate()
        {
            // F11 writes a screenshot named after the current time, then Debug.Break pauses play
            // in the editor.
            if (UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.F11))
            {
                UnityEngine.Application.CaptureScreenshot(System.DateTime.Now.ToString("dd-MM-yyyy_HH-mm-ss") + ".png");
                UnityEngine.Debug.Break();
            }
            float horizontal;
            float vertical;
            if (!this.block)
            {
                horizontal = UnityEngine.Input.GetAxis("Horizontal");
                vertical = UnityEngine.Input.GetAxis("Vertical");
                // The default axes are read first and replaced by the alternative ones when
                // azertyKey is set.
                if (GameSettings.azertyKey)
                {
                    horizontal = UnityEngine.Input.GetAxis("Horizontal2");
                    vertical = UnityEngine.Input.GetAxis("Vertical2");
                }
                // Steps are per frame and not scaled by deltaTime: horizontal 1, xSpeed 200 and
                // keySens 5 give 2 degrees of yaw each frame.
                this.xDeg += -horizontal * this.xSpeed * (GameSettings.keySens * 0.002f);
                if (!GameSettings.invertMouse)
                    this.yDeg += vertical * this.ySpeed * (GameSettings.keySens * 0.002f);
                else
                    this.yDeg += -vertical * this.ySpeed * (GameSettings.keySens * 0.002f);
            }
            // Looking from below mirrors the limits to -yMaxLimit..-yMinLimit; with the defaults
            // -80 and 80 both ranges are the same.
            if (this.LookFromDown)
                this.yDeg = this.ClampAngle(this.yDeg, -this.yMaxLimit, -this.yMinLimit);
            else
                this.yDeg = this.ClampAngle(this.yDeg, this.yMinLimit, this.yMaxLimit);
            this.desiredRotation = UnityEngine.Quaternion.Euler(this.yDeg, this.xDeg, 0);
            // The rotation is reread from the transform so the ease starts where the camera
            // actually is; rotation keeps this eased value for the position step.
            this.currentRotation = this.transform.rotation;
            this.rotation = UnityEngine.Quaternion.Lerp(this.currentRotation, this.desiredRotation, UnityEngine.Time.deltaTime * this.zoomDampening);
            this.transform.rotation = this.rotation;
            bool zoomChanged;
            if (!this.block)
            {
                // zoomChanged becomes true on any scroll, Q or E input, so SaveZoom runs on every
                // frame that has such input.
                zoomChanged = false;
                if (UnityEngine.Input.GetAxis("Mouse ScrollWheel") != 0)
                    zoomChanged = true;
                // Scroll up lowers the distance by scroll*deltaTime*zoomSens*20.
                this.desiredDistance -= UnityEngine.Input.GetAxis("Mouse ScrollWheel") * UnityEngine.Time.deltaTime * (GameSettings.zoomSens * 20);
                // Q moves closer and E farther, each at zoomSens*0.75 units per second.
                if (UnityEngine.Input.GetKey(UnityEngine.KeyCode.Q))
                {
                    this.desiredDistance -= UnityEngine.Time.deltaTime * (GameSettings.zoomSens * 0.75f);
                    zoomChanged = true;
                }
                if (UnityEngine.Input.GetKey(UnityEngine.KeyCode.E))
                {
                    this.desiredDistance += UnityEngine.Time.deltaTime * (GameSettings.zoomSens * 0.75f);
                    zoomChanged = true;
                }
                if (zoomChanged)
                    GameScript.Get().SaveZoom();
            }
            this.desiredDistance = UnityEngine.Mathf.Clamp(this.desiredDistance, this.minDistance, this.maxDistance);
            // Distance eases at deltaTime*zoomDampening, about 8% of the gap per frame at 60
            // frames per second with the default 5.
            this.currentDistance = UnityEngine.Mathf.Lerp(this.currentDistance, this.desiredDistance, UnityEngine.Time.deltaTime * this.zoomDampening);
            // Position is the target centre minus the eased rotation's forward times the distance,
            // so the camera faces the centre from behind; target must have a Renderer.
            this.position = this.target.renderer.bounds.center - this.rotation * new UnityEngine.Vector3(0, 0, this.currentDistance);
            this.camera.fieldOfView = UnityEngine.Mathf.Lerp(this.camera.fieldOfView, this.targetFOV, UnityEngine.Time.deltaTime * 10);
            // Keeps the camera at height 0.05 or above before the final position ease at
            // deltaTime*lerpTime.
            if (!(this.position.y >= 0.05f))
                this.position.y = 0.05f;
            this.transform.position = UnityEngine.Vector3.Lerp(this.transform.position, this.position, UnityEngine.Time.deltaTime * this.lerpTime);
        }
        
        public virtual float ClampAngle(float angle, float min, float max)
        {
            if (!(angle >= -360))
                angle += 360;
            if (!(angle <= 360))
                angle -= 360;
            return UnityEngine.Mathf.Clamp(angle, min, max);
        }
    }
