using UnityEngine;

/// <summary>
/// Places lane hazards with arrows and sometimes a roadside sign, all once from Start.
/// </summary>
public class GameController : MonoBehaviour
{
    public GameObject[] hazards;
    public GameObject arrow;
    public GameObject[] env;
    public GameObject[] envPost;

    /// <summary>
    /// Index 0 is left, 1 middle, 2 right, matching PlayerMovement's lanes.
    /// </summary>
    private Vector3[] trackPosition = new Vector3[3];

    // Start is called before the first frame update
    void Start()
    {
        // Child names must match exactly, or Find returns null and Start throws.
        trackPosition[0] = transform.Find("LeftTrack").position;
        trackPosition[1] = transform.Find("MidTrack").position;
        trackPosition[2] = transform.Find("RightTrack").position;

        InitialSpawn();
    }

    /*
        Spawn first hazard, then another hazard tentatively in a different
        position 
    */
    void InitialSpawn() {
        // Integer Range excludes the maximum, so this picks 0, 1 or 2.
        int index = UnityEngine.Random.Range(0, trackPosition.Length);
        SpawnHazards(index);
        spawnAnotherHazard(index);
    }

    
    void spawnAnotherHazard(int index)
    {
        // Rolling the same lane skips the second hazard, so at most two of three lanes are
        // blocked.
        int newIndex = UnityEngine.Random.Range(0, trackPosition.Length);

        // Only spawn if the new value is different
        if(newIndex != index)
        {
            SpawnHazards(newIndex);
        }
        // Runs whether or not the second hazard spawned.
        SpawnEnv();
    }

    /*
        Spawn hazards
     */
    void SpawnHazards(int index)
    {
        // Instantiate within the environment
        GameObject avoidable = hazards[UnityEngine.Random.Range(0, hazards.Length)];
        Vector3 correctP = trackPosition[index];
        // Lifts the hazard 1 unit above the lane.
        correctP = new Vector3(correctP.x, correctP.y + 1f, correctP.z);

        GameObject hazard = Instantiate(avoidable, 
            correctP , 
            new Quaternion(-Mathf.Sqrt(0.5f), -Mathf.Sqrt(0.5f), -Mathf.Sqrt(0.5f), Mathf.Sqrt(0.5f)));

            // The arrow sits another unit higher, 2 above the lane.
            GameObject showArrow = Instantiate(arrow, new Vector3(correctP.x, correctP.y + 1f, correctP.z),
                            new Quaternion(0f, 0f, 0f, 1f));

            // Parenting the arrow to the hazard allows this script to handle arrow spawning
            showArrow.transform.SetParent(hazard.transform);
    }

    void SpawnEnv()
    {
        // Biased probability towards no environment being spawned
        bool spawnEnvironment = (UnityEngine.Random.Range(0, 3) == 2);

        // Randomly does not spawn in a sign
        if (!spawnEnvironment)
        {
            return;
        }

        // instantiate within the environment 
        GameObject scenery = env[UnityEngine.Random.Range(0, env.Length)];
        int index = UnityEngine.Random.Range(0, envPost.Length);
        Vector3 pos = envPost[index].transform.position;

        // Compares the prefab's name, so the prefab must be named exactly LeftSign.
        if (scenery.name == "LeftSign")
        {
            if (envPost[index].name == "RightEnv")
            {
                Instantiate(scenery, new Vector3(pos.x + 5f, pos.y, pos.z), 
                    new Quaternion(0f, Mathf.Sqrt(0.5f), 0f, 0f));
            }
            else
            {
                Instantiate(scenery, pos, new Quaternion(0f, 0f, 0f, Mathf.Sqrt(0.5f)));
            }
        } else if (envPost[index].name == "RightEnv")
        {
            Instantiate(scenery, new Vector3(pos.x + 2f, pos.y - 2f, pos.z),
                    new Quaternion(-1f, 1f, 1f, 1f));
        } else
        {
            Instantiate(scenery, new Vector3(pos.x + 2f, pos.y - 2f, pos.z),
                    new Quaternion(-Mathf.Sqrt(0.5f), -Mathf.Sqrt(0.5f), -Mathf.Sqrt(0.5f), Mathf.Sqrt(0.5f)));
        }
    }


}
