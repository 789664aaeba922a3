/*
 * Penalty zone: each trigger entry subtracts 200 points and plays the attached sound, staying in
 * place.
 */
using UnityEngine;

public class Deductable : MonoBehaviour
{
    private ScoreManager score;
    private AudioSource audio;
    public AudioClip[] clips;

    void Awake()
    {
        score = FindObjectOfType<Canvas>().GetComponent<ScoreManager>();
        audio = GetComponent<AudioSource>();
    }

    void OnTriggerEnter(Collider col)
    {
        // With repeated entries the score can go negative, which ScoreManager shows in red.
        score.AddScore(-200);
        audio.Play();
    }
}
