using UnityEngine;

public class TrackGenerator : MonoBehaviour
{
    public GameObject trackSet;
    public GameObject player;

    /// <summary>
    /// New track sets spawn 33 units ahead along z.
    /// </summary>
    private float nextPost = 33f;

    /// <summary>
    /// Any collider entering spawns a set, not only the player.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        // Get current position
        var currPos = transform.position;

        // Instantiate a new object in the future and set its name
        GameObject TrackSet = Instantiate(trackSet, new Vector3(currPos.x, currPos.y, currPos.z + nextPost), transform.rotation);
        
        TrackSet.name = "TrackSet";

    }

    void FixedUpdate()
    {
        // Removed once 60 units behind the player.
        if (transform.position.z - player.transform.position.z < -60f)
        {
            Destroy(this.gameObject);
        }
    }

}
