/*
 * Rigidbody first-person controller. Update reads mouse look, turning the body on yaw and the main
 * camera on pitch clamped to plus or minus 60 degrees; it also smooths keyboard input toward
 * walkSpeed, handles jumping and probes for ground. FixedUpdate turns the smoothed local move into
 * a world velocity, keeps the physics-driven vertical speed, and can lift the body over low steps.
 */
using UnityEngine;

public class FPSController : MonoBehaviour
{
    public bool handleSteps = false;

    public float mouseSensitivityX = 1;
    public float mouseSensitivityY = 1;

    public float walkSpeed = 10;
    float verticalLookRotation;    
    float jumpForce = 250;
    public LayerMask groundedMask;

    Vector3 moveAmount;
    Vector3 smoothMoveVelocity;
    Transform cameraT;
    Rigidbody rigidbodyR;    
    bool grounded;

    bool cursorVisible;

    // Use this for initialization
    void Start()
    {
        cameraT = Camera.main.transform;
        rigidbodyR = GetComponent<Rigidbody>();
        
        LockMouse();
    }

    // Update is called once per frame
    void Update()
    {
        // Look rotation
        transform.Rotate(Vector3.up * Input.GetAxis("Mouse X") * mouseSensitivityX);
        verticalLookRotation += Input.GetAxis("Mouse Y") * mouseSensitivityY;
        verticalLookRotation = Mathf.Clamp(verticalLookRotation, -60, 60);
        cameraT.localEulerAngles = Vector3.left * verticalLookRotation;

        Vector3 moveDir = new Vector3(Input.GetAxisRaw("Horizontal"), 0, Input.GetAxisRaw("Vertical")).normalized;
        Vector3 targetMoveAmount = moveDir * walkSpeed;
        // Normalized input keeps diagonal speed equal to walkSpeed, and the 0.15 s smoothing time
        // makes speed ramp rather than snap.
        moveAmount = Vector3.SmoothDamp(moveAmount, targetMoveAmount, ref smoothMoveVelocity, .15f);

        if (Input.GetButtonDown("Jump"))
        {
            if (grounded)
            {
                rigidbodyR.AddForce(transform.up * jumpForce);
            }
        }        

        // The ray starts 1 unit above the pivot and reaches 1.1, so ground up to about 0.1 below
        // the pivot counts. The jump check above therefore uses the previous frame's result.
        Ray ray = new Ray(transform.position + Vector3.up, -transform.up);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, 1.1f, groundedMask))
        {
            grounded = true;
        }
        else
        {
            grounded = false;
        }
    }

    private void FixedUpdate()
    {
        Debug.DrawRay(transform.position + Vector3.up, transform.TransformDirection(moveAmount), Color.red);

        var finalMoveVel = transform.TransformDirection(moveAmount);
        // Keeping the rigidbody's own y velocity lets gravity and the jump force still act, even
        // though velocity is overwritten every step.
        finalMoveVel.y = rigidbodyR.velocity.y;
        var stepCheckVel = finalMoveVel;
        stepCheckVel.y = 0;
        
        if (handleSteps)
        {
            var worldPoint = transform.position + new Vector3(0, 0.02f, 0);
            var upPoint = transform.position + new Vector3(0, 0.4f, 0);
            Debug.DrawLine(worldPoint, worldPoint + stepCheckVel.normalized * 0.55f, Color.yellow);
            Debug.DrawLine(upPoint, upPoint + stepCheckVel.normalized * 0.77f, Color.cyan);

            if(Physics.Raycast(worldPoint, stepCheckVel, out var hitDown, 0.55f))
            {
                // A step is assumed when the low ray (0.02 up) hits within 0.55 but the high ray
                // (0.4 up) finds nothing within 0.77. The body is then raised by speed times the
                // fixed step; for example, speed 10 and a 0.02 s step give a lift of 0.2.
                if(!Physics.Raycast(upPoint, stepCheckVel, out var hitUp, 0.77f))
                {
                    rigidbodyR.transform.position += new Vector3(0, 1 * finalMoveVel.magnitude * Time.fixedDeltaTime, 0);
                }
            }
        }

        rigidbodyR.velocity = finalMoveVel;
    }

    void UnlockMouse()
    {
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
        cursorVisible = true;
    }

    void LockMouse()
    {
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
        cursorVisible = false;
    }
}
