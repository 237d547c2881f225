/*
 * Drives an on-screen speedrun clock that counts only between StartTimer and StopTimer, and
 * ResetTimer zeroes and redraws it. On Awake it shows the personal best stored in PlayerPrefs, in
 * the same minutes:seconds:milliseconds format.
 */
using UnityEngine;
using TMPro;

public class SpeedrunTimer : MonoBehaviour
{
    [SerializeField] TMP_Text timerText;
    [SerializeField] TMP_Text pbText;

    float timer = 0f;
    bool isRunning = false;

    public void StartTimer() => isRunning = true;
    public void StopTimer() => isRunning = false;

    void Awake()
    {
        DisplayPB();
    }

    public void ResetTimer()
    {
        timer = 0f;
        DisplayTime(timer);
    }

    void Update()
    {
        if (!isRunning) return;
        // Time.deltaTime is scaled by Time.timeScale, so a time scale of zero also halts the
        // count.
        timer += Time.deltaTime;
        DisplayTime(timer);
    }

    void DisplayTime(float time)
    {
        // For 75.5 seconds this gives 1 minute, 15 seconds and 500 ms, shown as 01:15:500.
        int minutes = Mathf.FloorToInt(time / 60);
        int seconds = Mathf.FloorToInt(time % 60);
        int milliseconds = Mathf.FloorToInt((time * 1000) % 1000);
        timerText.text = $"{minutes:00}:{seconds:00}:{milliseconds:000}";
    }

    public void DisplayPB()
    {
        float pbTime = PlayerPrefs.GetFloat("PBTime", float.PositiveInfinity);

        // A missing key returns the infinity default, and a zero or negative value also counts as
        // no record, so dashes are shown.
        if (pbTime == float.PositiveInfinity || pbTime <= 0f)
        {
            pbText.text = "PB: --:--:---";
            return;
        }

        int minutes = Mathf.FloorToInt(pbTime / 60);
        int seconds = Mathf.FloorToInt(pbTime % 60);
        int milliseconds = Mathf.FloorToInt((pbTime * 1000) % 1000);
        pbText.text = $"PB: {minutes:00}:{seconds:00}:{milliseconds:000}";
    }

    public float GetCurrentTime() => timer;

}
