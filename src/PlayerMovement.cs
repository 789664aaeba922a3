/*
 * Drives the player forward at a steadily rising speed and hops it between three lanes when both
 * players agree on a direction, with a short lockout after each hop.
 */
using UnityEngine;

public class PlayerMovement : MonoBehaviour
{
    public float speed;
    public float acceleration;

    private Rigidbody rb;
    private PlayerControls players;

    /// <summary>
    /// Lane index 0 to 2 into tracks; starts at 1, the middle lane.
    /// </summary>
    private int currentPos;

    private float coolDown;
    private float delay = 0.3f;

    public float[] tracks = new float[3];

    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody>();
        // Creates its own input reader on this object, so no PlayerControls needs to be set up
        // beforehand.
        players = gameObject.AddComponent<PlayerControls>();

        currentPos = 1;

        tracks[0] = GameObject.Find("LeftTrack").transform.position.x;
        tracks[1] = GameObject.Find("MidTrack").transform.position.x;
        tracks[2] = GameObject.Find("RightTrack").transform.position.x;
    }

    // Fixed frame rate updates
    void FixedUpdate()
    {
        Accelerate();

        int direction = currentPos;

        // If below zero, allow change
        if (coolDown < 0f)
        {
            // coolDown starts at 0, so the first tick only decrements it; input is read from the
            // next tick on.
            direction = GetDirection();
        }
        else
        {
            // After a hop it holds 0.3; with a 0.02 s step it drops below zero after about 16
            // ticks before input counts again.
            coolDown -= Time.fixedDeltaTime;
        }

        // Switch track and set cool down
        if (direction != currentPos)
        {
            coolDown = delay;
            switchTrack(direction);
        }
    }

    int GetDirection()
    {
        int direction = currentPos;
        switch (players.GetConsensusDirection())
        {
            case Assets.Scripts.Position.LEFT:
                // Edges clamp: LEFT from lane 0 or RIGHT from lane 2 returns the current lane, so
                // no hop and no lockout.
                direction = (currentPos > 0) ?
                    currentPos - 1 : currentPos;
                break;
            case Assets.Scripts.Position.RIGHT:
                direction = (currentPos < 2) ?
                    currentPos + 1 : currentPos;
                break;
        }
        return direction;
    }

    void switchTrack(int pos)
    {
        // Teleports sideways to the lane's x, keeping height and forward progress.
        transform.position = new Vector3(tracks[pos], transform.position.y, transform.position.z);
        currentPos = pos;
    }
    
    // Decided by time 
    void Accelerate()
    {
        // Speed grows linearly with elapsed time, and velocity is reset along forward each tick,
        // overriding other forces.
        speed += Time.deltaTime * acceleration;
        rb.velocity = transform.forward * speed;
    }
}
