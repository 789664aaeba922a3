/*
 * Scenery that deletes itself two seconds after it stops being rendered.
 */
using UnityEngine;

public class Obstacle : MonoBehaviour
{
    private AudioSource audio;
    /// <summary>
    /// Never reset, so the countdown keeps running even if the object becomes visible again.
    /// </summary>
    private bool outside;
    private float cooldown = 2f;

    void Awake()
    {
        audio = GetComponent<AudioSource>();
    }

    void FixedUpdate()
    {
        if (outside)
        {
            cooldown -= Time.deltaTime;
            if(cooldown <= 0f)
            {
                Destroy(gameObject);
            }
        }
    }

    void OnBecameInvisible()
    {
        outside = true;
    }
}
