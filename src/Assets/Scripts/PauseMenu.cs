/*
 * Escape toggles a pause overlay. Pausing blocks player movement and input, frees and shows the
 * cursor, and stops the speedrun timer. Unpausing relocks the cursor and restarts the timer.
 */
using UnityEngine;
using UnityEngine.Audio;

public class PauseMenu : MonoBehaviour
{
    public bool paused;
    public GameObject pauseMenu;
    public GameObject pauseRoot;
    public GameObject settingsMenu;

    public AudioMixer master;

    [SerializeField] 
    private PlayerInputHandler inputHandler;
    [SerializeField] 
    private PlayerController player;
    [SerializeField] 
    private SpeedrunTimer timer;

    
    private void Start()
    {
        // This replaces any handler assigned in the Inspector with the shared instance. If that
        // instance is null, Update never reacts to Escape.
        inputHandler = PlayerInputHandler.Instance;
        if (inputHandler == null)
        {
            Debug.LogError("PlayerInputHandler is not initialized.");
            inputHandler = PlayerInputHandler.Instance;
            Debug.Log("PlayerInputHandler successfully initialized (pause)");
        }
    }
    
    private void Update()
    {
        if (inputHandler != null && inputHandler.escapeAction.WasPressedThisFrame())
        {
            TogglePauseMenu();
        }
    }
    
    public void TogglePauseMenu()
    {
        // The flag flips first, and every step below reads the new value.
        paused = !paused;

        // If settings were left open, pausing again reopens the root page instead of the settings
        // page.
        if (settingsMenu.activeSelf && paused == true)
        {
            settingsMenu.SetActive(false);
            pauseRoot.SetActive(true);
        }
        
        pauseMenu.SetActive(paused);
        // Without a player reference, only the menu, cursor and timer change.
        if (player != null)
        {
            player.canMove = !paused;
            player.playerInputEnabled = !paused;
        }

        if (paused)
        {
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;

            timer?.StopTimer();
        }
        else
        {
            // Resuming hides and locks the cursor again for gameplay.
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;

            timer?.StartTimer();
        }
    }
}
