/*
 * When the player enters this trigger, it plays one random death sound and then reloads the
 * current scene after a delay, which restarts the level.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class DeathHandler : MonoBehaviour
{
    [SerializeField] private float RespawnDelay = 37f;
    [SerializeField] private AudioSource[] deathAudioClips;

    private void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag("Player"))
            return;

        // An empty array skips the sound but still restarts the level.
        if (deathAudioClips.Length > 0)
        {
            // Integer Random.Range excludes the upper bound, so the index stays within the array.
            // Empty slots are skipped silently.
            int randomIndex = Random.Range(0, deathAudioClips.Length);
            AudioSource chosenClip = deathAudioClips[randomIndex];

            if (chosenClip != null)
            {
                chosenClip.Play();
                Debug.Log("Jetzt: '" + randomIndex + "'");
            }
        }

        // The reload waits RespawnDelay seconds, which is 37 unless overridden in the Inspector.
        StartCoroutine(RestartLevelAfterDelay(RespawnDelay));
    }

    public IEnumerator RestartLevelAfterDelay(float delay)
    {
        yield return new WaitForSeconds(delay);

        // gleiche Szene neu laden (Level von vorne)
        int currentSceneIndex = SceneManager.GetActiveScene().buildIndex;
        SceneManager.LoadScene(currentSceneIndex);
    }
}
