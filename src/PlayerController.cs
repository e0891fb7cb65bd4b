/*
 * Drives the first-person player. Each frame, unless World.playerCanMove is false, mouse X turns
 * the body, mouse Y tilts the child camera while it stays within 85 degrees of level, and the
 * movement axes walk the body. ViewTarget and ViewTargetReturn work as a pair: the first saves the
 * camera's local pose and glides the camera onto a target, and the second glides it back and
 * restores movement and the locked cursor. Both go through MoveCam, which keeps one glide running
 * at a time. Awake publishes the player through World's static fields.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// The first-person player, on the object tagged "Player": looks with the mouse, walks, and moves
/// its camera onto things it uses.
/// </summary>
public class PlayerController : MonoBehaviour
{
    public Transform cam;
    public Transform hand;
    public bool inMirrorWorld;
    public MirrorManager mirrorManage;
    public PlayerInteract playerInteract;

    /// <summary>
    /// Units per second at full axis.
    /// </summary>
    const float speed = 2f;
    /// <summary>
    /// Degrees per unit of mouse axis: a Mouse X of 1 turns the body 2 degrees.
    /// </summary>
    const float sensitivity = 2f;

    bool interacting;
    /// <summary>
    /// The camera's local pose from before the first ViewTarget, which ViewTargetReturn restores.
    /// </summary>
    Vector3 camPosition;
    Quaternion camRotation;
    Coroutine camRoutine;

    void Awake()
    {
        World.player = gameObject;
        World.playerTransform = transform;
        World.playerController = this;
    }

    void Start()
    {
        playerInteract = GetComponent<PlayerInteract>();
    }

    void Update()
    {
        // Escape leaves a thing in use, such as the fax.
        if (World.interactId != string.Empty && Input.GetKeyDown(KeyCode.Escape))
        {
            World.interactId = string.Empty;
            World.playerCanMove = true;
        }
        // Frozen movement also freezes looking.
        if (!World.playerCanMove) return;

        transform.rotation = transform.rotation * Quaternion.Euler(0f, Input.GetAxis("Mouse X") * sensitivity, 0f);
        // The camera tilts up and down, not past the vertical.
        Quaternion tilt = cam.localRotation * Quaternion.Euler(-Input.GetAxis("Mouse Y") * sensitivity, 0f, 0f);
        // A frame whose tilt would pass the limit is dropped whole rather than clamped, so the
        // camera stops short of 85 degrees.
        if (Quaternion.Angle(Quaternion.identity, tilt) < 85f)
        {
            cam.localRotation = tilt;
        }

        // Not normalised: both axes at 1 give about 1.41 times speed, 2.83 units a second on the
        // diagonal.
        Vector3 move = transform.forward * Input.GetAxis("Vertical") + transform.right * Input.GetAxis("Horizontal");
        transform.position += move * speed * Time.deltaTime;
    }

    public bool Interacting()
    {
        return interacting;
    }

    /// <summary>
    /// Moves the camera onto target over time; Interacting() is true until ViewTargetReturn.
    /// </summary>
    public void ViewTarget(Transform target, float time, bool stopPlayer, bool showCursor, bool freeCursor)
    {
        // Saved only when not already interacting, so chained calls still return to the pose from
        // before the first call.
        if (!interacting)
        {
            camPosition = cam.localPosition;
            camRotation = cam.localRotation;
        }
        interacting = true;
        if (stopPlayer)
        {
            World.playerCanMove = false;
        }
        Cursor.visible = showCursor;
        Cursor.lockState = freeCursor ? CursorLockMode.None : CursorLockMode.Locked;

        // The camera is the player's child, so the target is put into the player's local frame.
        Quaternion toLocal = Quaternion.Inverse(transform.rotation);
        MoveCam(toLocal * (target.position - transform.position), toLocal * target.rotation, time);
    }

    /// <summary>
    /// Brings the camera back, and gives movement and the locked cursor back.
    /// </summary>
    public void ViewTargetReturn(float time)
    {
        // Movement comes back even if ViewTarget did not stop it.
        interacting = false;
        World.playerCanMove = true;
        Cursor.visible = false;
        Cursor.lockState = CursorLockMode.Locked;
        MoveCam(camPosition, camRotation, time);
    }

    void MoveCam(Vector3 position, Quaternion rotation, float time)
    {
        // Stopping the previous glide keeps two from fighting; the new one starts wherever the
        // camera is.
        if (camRoutine != null)
        {
            StopCoroutine(camRoutine);
        }
        camRoutine = StartCoroutine(RoutineMoveCam(position, rotation, time));
    }

    IEnumerator RoutineMoveCam(Vector3 position, Quaternion rotation, float time)
    {
        Vector3 fromPosition = cam.localPosition;
        Quaternion fromRotation = cam.localRotation;
        // With time 0.5 and frames of 0.1 the fractions are 0, 0.2, 0.4, 0.6 and 0.8; a time of
        // zero or less skips the loop.
        for (float t = 0; t < time; t += Time.deltaTime)
        {
            cam.localPosition = Vector3.Lerp(fromPosition, position, t / time);
            cam.localRotation = Quaternion.Slerp(fromRotation, rotation, t / time);
            yield return null;
        }
        // The loop ends before the fraction reaches 1, so the exact end is set here.
        cam.localPosition = position;
        cam.localRotation = rotation;
    }

    public void Die()
    {
        // Only freezes movement; nothing here restores it.
        World.playerCanMove = false;
    }

    /// <summary>
    /// Stops the player and turns them, looking straight ahead, to rotation.
    /// </summary>
    public void StartRoutineWatchMirror(Quaternion rotation)
    {
        // Nothing in the routine turns movement back on once the turn ends.
        World.playerCanMove = false;
        StartCoroutine(RoutineWatchMirror(rotation));
    }

    IEnumerator RoutineWatchMirror(Quaternion rotation)
    {
        while (Quaternion.Angle(transform.rotation, rotation) > 1f || Quaternion.Angle(cam.localRotation, Quaternion.identity) > 1f)
        {
            // Each frame covers 4 × deltaTime of the remaining angle, so the approach slows near
            // the end; at 60 fps that is about 6.7 percent a frame.
            transform.rotation = Quaternion.Slerp(transform.rotation, rotation, 4f * Time.deltaTime);
            cam.localRotation = Quaternion.Slerp(cam.localRotation, Quaternion.identity, 4f * Time.deltaTime);
            yield return null;
        }
        // Snapped exactly once both are within one degree.
        transform.rotation = rotation;
        cam.localRotation = Quaternion.identity;
    }
}
