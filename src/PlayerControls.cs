/*
 * Reads two players' keys each physics tick and reports a direction only when both hold the same
 * side.
 */
using Assets.Scripts;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerControls: MonoBehaviour
{
    /// <summary>
    /// Rewritten on every tick from the keys currently held, so a released key reads NONE at once.
    /// </summary>
    private Position P1_Post, P2_Post;
    
    
    // Start is called before the first frame update
    void Start()
    {
        P1_Post = Position.NONE;
        P2_Post = Position.NONE;
    }

    // Called at the fixed physics rate
    void FixedUpdate()
    {
        // Est. P1 position
        if (Input.GetKey(KeyCode.LeftArrow))
        {
            // Left is tested first, so holding both arrows counts as LEFT.
            P1_Post = Position.LEFT;
        } else if (Input.GetKey(KeyCode.RightArrow))
        {
            P1_Post = Position.RIGHT;
        } else
        {
            P1_Post = Position.NONE;
        }

        if (Input.GetKey(KeyCode.A))
        {
            P2_Post = Position.LEFT;
        }
        else if (Input.GetKey(KeyCode.D))
        {
            P2_Post = Position.RIGHT;
        }
        else
        {
            P2_Post = Position.NONE;
        }

        if (Input.GetKey(KeyCode.U))
        {
            // Holding U reloads scene index 1, restarting the run.
            SceneManager.LoadScene(1);
        }
    }

    // The direction both players hold, read by PlayerMovement
    public Position GetConsensusDirection()
    {
        // A move needs both players to agree: LEFT with RIGHT, or either one idle, gives NONE.
        if(P1_Post == Position.RIGHT && P2_Post == Position.RIGHT)
        {
            return Position.RIGHT;
        }

        if (P1_Post == Position.LEFT && P2_Post == Position.LEFT)
        {
            return Position.LEFT;
        }
        return Position.NONE;
    }

}
