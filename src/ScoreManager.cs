using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Keeps the run's score on the canvas text: one point per second until DisplayGameOver, plus any
/// amount AddScore is given, then shows the final result.
/// </summary>
public class ScoreManager : MonoBehaviour
{
    /// <summary>
    /// Static, so the value is shared by every instance; Start resets it to zero.
    /// </summary>
    private static int score;
    public Text scoreText;
    private Coroutine scoreRoutine;
    private static bool lose;

    public static ScoreManager instance;

    void Awake()
    {
        instance = GetComponent<ScoreManager>();
        lose = false;
        if(instance == null)
        {
            instance = this;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        scoreText = GetComponentInChildren<Text>();
        score = 0;

        // Adds 1 point every second for as long as lose stays false.
        scoreRoutine = StartCoroutine(updatePlayerScore(1f, 1));
    }

    IEnumerator updatePlayerScore(float interval, int amount)
    {
        // Checked once per wake-up, so the loop ends at most one interval after DisplayGameOver.
        while(lose == false)
        {
            AddScore(amount);
            yield return new WaitForSeconds(interval);
        }
    }

    public void AddScore(int amount)
    {
        score += amount;
        // Red flags a negative total, for example 150 after a 200-point deduction gives -50.
        if (score < 0)
        {
            scoreText.color = Color.red;
        } else
        {
            scoreText.color = Color.white;
        }
        scoreText.text = score.ToString();
    }

    /// <summary>
    /// Rewrites the text on every GUI event, replacing what AddScore set.
    /// </summary>
    void OnGUI()
    {
        if(lose)
        {
            scoreText.text = "YOU LOSE!\nFinal Score: " + score;
        } else
        {
            scoreText.text = "Score\n" + score;
        }
    }

    public void DisplayGameOver()
    {
        // Also read by OnGUI to switch the text to the final-score message.
        lose = true;

    }

}
