/*
 * Shows a 3-2-1-GO countdown on a text label, changing the text and colour once per second and
 * then blanking the label.
 */
using System.Collections;
using UnityEngine;
using TMPro;

public class CountdownTimer : MonoBehaviour
{
    [SerializeField] TMP_Text countdownText;

    void Start()
    {
        // If no label is set in the Inspector, it falls back to a TMP_Text on this same object.
        if(countdownText == null)
            countdownText = GetComponent<TMP_Text>();
        
        StartCoroutine(Countdown());
    }

    IEnumerator Countdown()
    {

        SetCountdown("3", new Color(105f/255f, 255f/255f, 0f/255f));

        // WaitForSeconds counts scaled time, so each step follows Time.timeScale.
        yield return new WaitForSeconds(1f);

        SetCountdown("2", new Color(255f/255f, 255f/255f, 0f/255f));

        yield return new WaitForSeconds(1f);

        SetCountdown("1", new Color(255f/255f, 0f/255f, 0f/255f));

        yield return new WaitForSeconds(1f);

        SetCountdown("GO", new Color(255f/255f, 0f/255f, 0f/255f));

        yield return new WaitForSeconds(1f);

        // The label is emptied, not disabled, once GO has shown for a second.
        countdownText.text = "";
    }

    void SetCountdown(string text, Color color)
    {
        countdownText.text = text;
        countdownText.color = color;
    }
}
