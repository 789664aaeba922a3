/*
 * On any trigger contact, ends the run by blowing the player up and switching the score display to
 * the final result.
 */
using UnityEngine;
using System.Linq;
public class GameOver : MonoBehaviour
{
    public AudioClip explosion;
    public AudioClip jingle;
    void OnTriggerEnter(Collider col)
    {
        // Stopping every source first means only the player's own sources, started just after, are
        // heard.
        stopAllSong();
        GameObject player = GameObject.Find("Player");
        player.GetComponents<AudioSource>().ToList().ForEach(x => x.Play());
        player.GetComponent<Rigidbody>().AddExplosionForce(300f, player.transform.position, 100f, 500f);
        // Disabling movement stops both steering and forced velocity, so the explosion force alone
        // moves the body.
        player.GetComponent<PlayerMovement>().enabled = false;
        player.GetComponent<BoxCollider>().enabled = false;

        ScoreManager score = FindObjectOfType<Canvas>().GetComponent<ScoreManager>();
        score.DisplayGameOver();
    }

    private void stopAllSong()
    {
        FindObjectsOfType(typeof(AudioSource)).ToList().ForEach(x => ((AudioSource) x).Stop());
    }
}
