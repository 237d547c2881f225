/*
 * This is the finish trigger. On player contact it switches the music, freezes the player, stops
 * the speedrun timer and saves the run time if it beats the stored best.
 */
using UnityEngine;

public class EndGame : MonoBehaviour
{
    [SerializeField] private AudioSource disco;
    [SerializeField] private AudioSource snkey;
    [SerializeField] private PlayerController player;
    [SerializeField] private SpeedrunTimer timer;
    
    private void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag("Player"))
            return;

        disco?.Play();
        snkey?.Stop();

        if(player != null)
            player.canMove = false;

        timer?.StopTimer();

        SavePB(timer.GetCurrentTime());
    }
    private void SavePB(float currentTime)
    {
        // A missing key returns positive infinity, so the first finished run always becomes the
        // best time.
        float pb = PlayerPrefs.GetFloat("PBTime", float.PositiveInfinity);

        // A stored value of zero or below counts as no record and is replaced.
        if (pb <= 0 || currentTime < pb)
        {
            PlayerPrefs.SetFloat("PBTime", currentTime);
            PlayerPrefs.Save();
            Debug.Log("Neuer PB: " + currentTime);
        }
        else
        {
            Debug.Log($"pb ({pb}) > currentTime ({currentTime}), PB nicht gespeichert.");
        }
    
        // The display is refreshed in both branches, after any save.
        timer?.DisplayPB();
    }
}
