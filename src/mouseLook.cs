/// <summary>
/// Free-fly look: movement axes push the object along cameraReference's local rotation, and mouse
/// axes add up into yaw rotationX and pitch rotationY. Axis decides which mouse axes are read;
/// every branch then wraps and clamps the angles and rebuilds localRotation, yaw first and pitch
/// second. Start stops a Rigidbody from turning the object.
/// </summary>
[System.Serializable]
public class mouseLook : UnityEngine.MonoBehaviour
{
    public Axes Axis;
    public float sensitivityX;
    public float sensitivityY;
    public float minimumX;
    public float maximumX;
    public float minimumY;
    public float maximumY;
    public float rotationX;
    public float rotationY;
    public float lookSpeed;
    public UnityEngine.Camera cameraReference;
    					public mouseLook()
    					{
            this.Axis = Axes.MouseXandY;
            this.sensitivityX = 15f;
            this.sensitivityY = 15f;
            this.minimumX = -360f;
            this.maximumX = 360f;
            this.minimumY = -60f;
            this.maximumY = 60f;
            this.lookSpeed = 2f;
        }
        
        public virtual void Update()
        {
            if (UnityEngine.Input.GetAxis("Vertical") != 0)
            {
                // Moves by the axis value in units each frame, not scaled by deltaTime, along the
                // reference's local rotation; cameraReference must be set once any movement key is
                // used.
                float forward = UnityEngine.Input.GetAxis("Vertical");
                this.transform.localPosition = this.transform.localPosition + this.cameraReference.transform.localRotation * new UnityEngine.Vector3(0, 0, forward);
            }
            if (UnityEngine.Input.GetAxis("Horizontal") != 0)
            {
                float sideways = UnityEngine.Input.GetAxis("Horizontal");
                this.transform.localPosition = this.transform.localPosition + this.cameraReference.transform.localRotation * new UnityEngine.Vector3(sideways, 0, 0);
            }
            // Any Axis value other than MouseXandY and MouseX reads only Mouse Y.
            if (this.Axis == Axes.MouseXandY)
            {
                this.rotationX += UnityEngine.Input.GetAxis("Mouse X") * this.sensitivityX;
                this.rotationY += UnityEngine.Input.GetAxis("Mouse Y") * this.sensitivityY;
                this.Adjust360andClamp();
                this.KeyLookAround();
                this.KeyLookUp();
            }
            else
            {
                if (this.Axis == Axes.MouseX)
                {
                    this.rotationX += UnityEngine.Input.GetAxis("Mouse X") * this.sensitivityX;
                    this.Adjust360andClamp();
                    this.KeyLookAround();
                    this.KeyLookUp();
                }
                else
                {
                    this.rotationY += UnityEngine.Input.GetAxis("Mouse Y") * this.sensitivityY;
                    this.Adjust360andClamp();
                    this.KeyLookAround();
                    this.KeyLookUp();
                }
            }
        }
        
        /// <summary>
        /// Replaces localRotation with pure yaw, so it must run before KeyLookUp, which multiplies
        /// pitch on top; in the other order the pitch would be lost.
        /// </summary>
        public virtual void KeyLookAround()
        {
            this.Adjust360andClamp();
            this.transform.localRotation = UnityEngine.Quaternion.AngleAxis(this.rotationX, UnityEngine.Vector3.up);
        }
        
        public virtual void KeyLookUp()
        {
            // Pitch turns about Vector3.left, so a positive rotationY tilts the view up.
            this.Adjust360andClamp();
            this.transform.localRotation = this.transform.localRotation * UnityEngine.Quaternion.AngleAxis(this.rotationY, UnityEngine.Vector3.left);
        }
        
        /// <summary>
        /// Wraps each angle by 360 at most once, then clamps: rotationX 365 becomes 5, and
        /// rotationY 75 is held at maximumY 60.
        /// </summary>
        public virtual void Adjust360andClamp()
        {
            if (!(this.rotationX >= -360))
                this.rotationX += 360;
            else
            {
                if (!(this.rotationX <= 360))
                    this.rotationX -= 360;
            }
            if (!(this.rotationY >= -360))
                this.rotationY += 360;
            else
            {
                if (!(this.rotationY <= 360))
                    this.rotationY -= 360;
            }
            this.rotationX = UnityEngine.Mathf.Clamp(this.rotationX, this.minimumX, this.maximumX);
            this.rotationY = UnityEngine.Mathf.Clamp(this.rotationY, this.minimumY, this.maximumY);
        }
        
        public virtual void Start()
        {
            // Uses Unity's object truth test for the Rigidbody; freezeRotation keeps physics from
            // turning the object.
            if (this.rigidbody)
                this.rigidbody.freezeRotation = true;
        }
    }
