/*
 * Key-driven zero-gravity movement. When at least one grounding ray hits, pressing or holding a
 * key launches the rigidbody at a fixed speed toward that key's visual. Touching anything tagged
 * Ground stops it. Each physics step rescales velocity to that speed, so the body flies straight
 * until stopped. Initialize must run first, since it fetches the rigidbody and sets Ready.
 */
using UnityEngine;

namespace KeyboardSports.Prototypes
{
public class ZeroGMovement : Movement2D
{
    [SerializeField] private Transform[] groundingRaycastOrigins = default;
    [SerializeField] private float groundingRaycastRange;
    [SerializeField] private float velocity = default;
    public bool Ready;

    protected Vector3 Up { get { return Vector3.up;} }
    public const float EPSILON = 0.01f;
    private Vector3 lookDirTarget;
    private Keyboard.Key lastKeyHeld = null;

    private bool canLookTowardsFront = true;

    private new Rigidbody rigidbody = default;
    private KeyboardVisualizer keyboardVisualizer = default;
    private Vector3 target;

    private Vector3 KeyCenterTo2DSpace(Vector3 pos) {
        // Start and teleport points sit half a unit along +z from the key's center.
        return pos + new Vector3(0, 0, 0.5f);
    }

    public override void Initialize(KeyboardVisualizer keyboardVisualizer, KeyboardVisualizer.VisualKey startKey, Vector3 forward)
    {
        Initialize(keyboardVisualizer, KeyCenterTo2DSpace(startKey.transform.position), forward);
    }

    public override void Initialize(KeyboardVisualizer keyboardVisualizer, Vector3 startPosition, Vector3 forward)
    {
        this.keyboardVisualizer = keyboardVisualizer;
        rigidbody = GetComponent<Rigidbody>();

        this.Teleport(startPosition, forward);
        // This comes after Teleport, which aims along forward; only the stored look target is set
        // to back.
        lookDirTarget = Vector3.back;

        // target starts at the current position, so it always holds a valid point before any key
        // is pressed.
        target = rigidbody.position;
        Ready = true;
    }

    public override void OnKeyDown(KeyboardVisualizer.VisualKey vk)
    {
        lastKeyHeld = vk.key;

        bool grounded = CheckGrounding();
        // Mid-flight presses are ignored; a new direction can only be chosen while a grounding ray
        // hits.
        if(grounded) {
            var deltaPos = vk.transform.position - transform.position;
            rigidbody.velocity = velocity * deltaPos.normalized;
            target = vk.transform.position;
        }
    }

    public override void OnKey(KeyboardVisualizer.VisualKey vk)
    {
        bool grounded = CheckGrounding();
        if(grounded) {
            var deltaPos = vk.transform.position - transform.position;
            // Holding a key re-aims every frame while grounded, following the key's visual if it
            // moves.
            rigidbody.velocity = velocity * deltaPos.normalized;
            target = vk.transform.position;
        }
    }

    public override void OnKeyUp(KeyboardVisualizer.VisualKey vk)
    {
        // Only releasing the most recently pressed key clears lastKeyHeld.
        if(lastKeyHeld == vk.key)
            lastKeyHeld = null;
    }

    public virtual void FixedUpdate()
    {
        if(!Ready) return;

        // A zero velocity normalizes to zero, so a stopped body stays at rest. Any other velocity
        // is set to exactly this speed, so (3,4,0) with velocity 10 becomes (6,8,0).
        rigidbody.velocity = rigidbody.velocity.normalized * velocity;
    }

    private void Update()
    {
        // Update has nothing to do beyond the Ready check.
        if(!Ready) return;
    }

    public bool CheckGrounding()
    {
        RaycastHit hit;
        var passed = 0;
        foreach(var rayOrigin in groundingRaycastOrigins) {
            if(Physics.Raycast(rayOrigin.position, rayOrigin.forward, out hit, groundingRaycastRange)) {
                Debug.DrawLine(rayOrigin.position, hit.point, Color.green);
                passed++;
            } else {
                Debug.DrawLine(rayOrigin.position, rayOrigin.position + rayOrigin.forward * groundingRaycastRange, Color.red);
            }
        }
        // True only when every ray hits; with no origins, passed is 0, so this is true while the
        // method returns false.
        canLookTowardsFront = passed == groundingRaycastOrigins.Length;
        return passed > 0;
    }

    public override void Teleport(KeyboardVisualizer.VisualKey vk, Vector3 lookDir)
    {
        Teleport(KeyCenterTo2DSpace(vk.transform.position), lookDir);
    }

    public override void Teleport(Vector3 position, Vector3 lookDir)
    {
        transform.position = position;
        transform.rotation = Quaternion.LookRotation(lookDir, Vector3.up);
    }

    private void OnCollisionEnter(Collision collision) {
        // The Ground tag is checked on both the collider's rigidbody object and the collider's own
        // object.
        if(collision.collider.attachedRigidbody != null && collision.collider.attachedRigidbody.gameObject.tag == "Ground" ||
            collision.collider.gameObject.tag == "Ground")
        {
            Stop();
            Debug.Log("Touched wall");
        }
    }

    public override void Stop() {
        rigidbody.velocity = Vector3.zero;
        // Clearing angular velocity too keeps the body from spinning after contact.
        rigidbody.angularVelocity = Vector3.zero;
    }
}
}
