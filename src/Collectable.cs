/*
 * Pickup that spins, and on any trigger contact plays its clip, adds 100 points and removes
 * itself.
 */
using UnityEngine;

public class Collectable : MonoBehaviour
{
    private ScoreManager score;
    private AudioSource audio;

    void Awake()
    {
        score = FindObjectOfType<Canvas>().GetComponent<ScoreManager>();
        audio = GetComponent<AudioSource>();
    }

    // Called at the fixed physics rate
    void FixedUpdate()
    {
        // Turns about 50 degrees per second around the local z axis, since the angle scales with
        // the frame time.
        transform.Rotate(0, 0, 50.0f * Time.deltaTime);
    }

    void OnTriggerEnter(Collider col) {
        AudioSource.PlayClipAtPoint(audio.clip, transform.position);
        score.AddScore(100);
        Destroy(gameObject);
    }
}
