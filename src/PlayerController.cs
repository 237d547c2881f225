/*
 * First-person controller built on a CharacterController. Each frame it reads keyboard, mouse and
 * the shared PlayerInputHandler to walk with automatic jumping and gravity, or to fly in noclip,
 * and to turn the body and camera. Training mode adds five checkpoint slots, optionally kept in
 * PlayerPrefs, a segment timer that starts at a save or respawn, and a ghost capsule that replays
 * recorded positions. Start finds the speedrun timer and death handler by object name and blocks
 * movement for three seconds. A reset input counts a death in PlayerPrefs and restarts the level.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(CharacterController))]
public class PlayerController : MonoBehaviour
{

    [SerializeField]
    private PlayerInputHandler inputHandler;
    
    public bool newMovement = false;
    public GameObject cl_showposObj;

    /// <summary>
    /// Gates the position, angle and velocity readouts; SetShowPos also toggles their panel.
    /// </summary>
    public bool cl_showpos = true;
    
    public Camera playerCamera;
    public AudioSource jumpAudio;
    public AudioSource gameStartAudio; 
    public AudioSource snkey;

    public float walkingSpeed = 10f;
    public float runningSpeed = 15f;
    public float jumpSpeed = 15f;
    public float gravity = 20f;
    public float lookSpeed = 2f;
    public float lookXLimit = 45f;

    /// <summary>
    /// Adjusted with the scroll wheel in noclip and clamped to 1 to 100.
    /// </summary>
    public float noclipSpeed = 10f;

    //Ghost
    [Header("Ghost")]
    public bool trainingModeEnabled = true;
    public bool autoResumeJump = true;
    public bool saveBetweenSessions = true;
    /// <summary>
    /// Slot selected by the slot inputs, 0 to 4; save, respawn and clear all act on it.
    /// </summary>
    int currentSlot = 0;
    /// <summary>
    /// These three arrays are parallel and indexed by slot.
    /// </summary>
    Vector3[] savedPosL = new Vector3[5];
    Quaternion[] savedAngL = new Quaternion[5];
    bool[] slotUsed = new bool[5];

    /// <summary>
    /// Reset on each save and after each respawn; segmentActive turns on at the first save.
    /// </summary>
    float segmentStartTime;
    bool segmentActive;

    bool ghostOn = false;
    GameObject ghost;
    /// <summary>
    /// One entry per frame while recording, replayed one entry per frame.
    /// </summary>
    List<Vector3> ghostPos = new List<Vector3>();
    int ghostIndex = 0;
    bool ghostPlaying = false;

    Vector3 moveDirection = Vector3.zero;
    [HideInInspector] public bool canMove;
    [HideInInspector] public bool playerInputEnabled = true;
    
    bool noclipEnabled = false;

    CharacterController characterController;

    DeathHandler deathHandler;

    public TMPro.TMP_Text posText;
    public TMPro.TMP_Text angText;
    public TMPro.TMP_Text velText;
    public TMPro.TMP_Text deathText;

    /// <summary>
    /// Accumulated camera pitch in degrees, kept within plus or minus lookXLimit.
    /// </summary>
    float rotationX = 0;
    SpeedrunTimer speedrunTimer;

    Vector3 savedPos;
    Quaternion savedAng;

    void Start()
    {
        inputHandler = PlayerInputHandler.Instance;
        if (inputHandler == null)
        {
            Debug.LogError("PlayerInputHandler is not initialized.");
            inputHandler = PlayerInputHandler.Instance;
            Debug.Log("PlayerInputHandler successfully initialized (pc)");
        }

        // No walking or looking until StartDelay sets canMove.
        canMove = false;
        characterController = GetComponent<CharacterController>();
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;

        // Found by object name; if it is absent, the ?. calls skip the timer.
        GameObject timerObj = GameObject.Find("Timmah");
        if (timerObj != null)
        {
            speedrunTimer = timerObj.GetComponent<SpeedrunTimer>();
        }

        GameObject deathObj = GameObject.Find("TodesTag");
        if (deathObj != null)
        {
            deathHandler = deathObj.GetComponent<DeathHandler>();
        }

        if (saveBetweenSessions)
            LoadSlotsFromPrefs();

        StartCoroutine(StartDelay());
    }

    System.Collections.IEnumerator StartDelay()
    {
        gameStartAudio?.Play();
        // WaitForSeconds uses scaled game time.
        yield return new WaitForSeconds(3f); 
        snkey?.Play();
        canMove = true;
        speedrunTimer?.StartTimer();
    }

    void Update()
    {
        // RespawnRoutine clears this flag, which skips all of Update for that time, including the
        // reset and readouts.
        if (!playerInputEnabled)
            return;
        
        if (Input.GetKeyDown(KeyCode.V))
        {
            noclipEnabled = !noclipEnabled;
            // With the CharacterController disabled, the position is set directly and collisions
            // are ignored.
            characterController.enabled = !noclipEnabled;
        }

        if (noclipEnabled)
        {
            // Scrollwheel für Speed
            float scroll = Input.GetAxis("Mouse ScrollWheel");
            if (scroll != 0f)
            {
                // Example: a scroll of 0.1 adds 1 to the speed.
                noclipSpeed += scroll * 10f;
                noclipSpeed = Mathf.Clamp(noclipSpeed, 1f, 100f);  // Optional: Limiten
                Debug.Log("Noclip Speed: " + noclipSpeed.ToString("F1"));
            }
   
            // Bewegung dreht sich wie Maus
            Vector3 noDir = new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical"));

            // Vertical input is added before converting to local space; the body only yaws, so up
            // stays world up.
            if (Input.GetKey(KeyCode.Space)) noDir.y += 1;
            if (Input.GetKey(KeyCode.LeftControl)) noDir.y -= 1;

            noDir = transform.TransformDirection(noDir);
            transform.position += noclipSpeed * Time.deltaTime * noDir;
        }
        else
        {
            Vector3 forward = transform.TransformDirection(Vector3.forward);
            Vector3 right = transform.TransformDirection(Vector3.right);

            // Holding sprint selects runningSpeed; the axis ranges from -1 to 1, e.g. full
            // Vertical while walking gives 10 units/s forward.
            float curSpeedX = canMove ? (inputHandler.SprintTriggered ? runningSpeed : walkingSpeed) * Input.GetAxis("Vertical") : 0;
            float curSpeedY = canMove ? (inputHandler.SprintTriggered ? runningSpeed : walkingSpeed) * Input.GetAxis("Horizontal") : 0;
            // moveDirection is rebuilt each frame, so its vertical speed is carried over
            // separately.
            float movementDirectionY = moveDirection.y;
            moveDirection = forward * curSpeedX + right * curSpeedY;

            // Whenever movement is allowed and the player is grounded, jumpSpeed is applied and
            // the sound plays, so the player jumps again on every landing.
            if (canMove && characterController.isGrounded)
            {
                moveDirection.y = jumpSpeed;
                jumpAudio.Play();
            }
            else
            {
                moveDirection.y = movementDirectionY;
            }

            if (!characterController.isGrounded)
            {
                // Example: with gravity 20 at 60 fps, about 0.33 units/s is lost per frame.
                moveDirection.y -= gravity * Time.deltaTime;
            }

            // Move expects a displacement, so the velocity is scaled by deltaTime.
            characterController.Move(moveDirection * Time.deltaTime);
        }

        if (canMove)
        {
            rotationX += -Input.GetAxis("Mouse Y") * lookSpeed;
            rotationX = Mathf.Clamp(rotationX, -lookXLimit, lookXLimit);
            playerCamera.transform.localRotation = Quaternion.Euler(rotationX, 0, 0);
            // Yaw turns the body and pitch turns only the camera, so walking stays horizontal.
            transform.rotation *= Quaternion.Euler(0, Input.GetAxis("Mouse X") * lookSpeed, 0);
        }
        
        if (trainingModeEnabled)
        {
            if(inputHandler.Slot1Triggered)
                SelectSlot(0);

            if(inputHandler.Slot2Triggered)
                SelectSlot(1);

            if(inputHandler.Slot3Triggered)
                SelectSlot(2);

            if(inputHandler.Slot4Triggered)
                SelectSlot(3);

            if(inputHandler.Slot5Triggered)
                SelectSlot(4);

            if(inputHandler.SaveCheckpointTriggered)
                SavePosition();

            if(inputHandler.RespawnCheckpointTriggered)
                RespawnAtSavedPosition();

            if(inputHandler.ClearCheckpointTriggered)
                ClearSlot(currentSlot);

            if(inputHandler.ToggleTrainingTriggered)
                trainingModeEnabled = !trainingModeEnabled;

            if(inputHandler.ToggleGhostTriggered)
                ToggleGhost();
        }

        // Records the position every frame while recording is on and no playback is running.
        if (ghostOn && !ghostPlaying)
        {
            ghostPos.Add(transform.position);
        }

        // Advances one sample per frame, so playback speed follows the frame rate; the capsule
        // stays at the last sample.
        if (ghostPlaying && ghost != null && ghostIndex < ghostPos.Count)
        {
            ghost.transform.position = ghostPos[ghostIndex];
            ghostIndex++;
        }
        
        if(inputHandler.ResetTriggered)
        {
            int deaths = PlayerPrefs.GetInt("Deaths", 0);
            deaths++;
            PlayerPrefs.SetInt("Deaths", deaths);
            PlayerPrefs.Save();

            Debug.Log("Total Deaths: " + deaths);
            // The restart coroutine runs on this object with a 0.1 s delay, and the ghost is
            // discarded.
            StartCoroutine(deathHandler.RestartLevelAfterDelay(0.1f));

            ClearGhost();
        }

        deathText.text = "Tode: " + PlayerPrefs.GetInt("Deaths", 0);
        
        if (cl_showpos)
        {
            Vector3 p = transform.position;
            posText.text = $"pos: {p.x:0.00}, {p.y:0.00}, {p.z:0.00}";

            float pitch = playerCamera.transform.localEulerAngles.x;
            // Euler angles come as 0 to 360; e.g. 350 becomes -10.
            if (pitch > 180 ) pitch -= 360;
            
            float yaw = transform.eulerAngles.y;
            if (yaw > 180 ) yaw -= 360;

            float roll = 0f;

            angText.text = $"ang: {pitch:0.00}, {yaw:0.00}, {roll:0.00}";

            Vector3 v = characterController.velocity;
            Vector3 horizVelo = new Vector3(v.x, 0, v.z);
            float speed = horizVelo.magnitude;
            // Example: a horizontal speed of 1.5 shows as 15, printed unformatted.
            float speed2 = horizVelo.magnitude * 10;
        
            velText.text = $"vel: {speed:0.00} ({v.x:0.00}, {v.y:0.00}, {v.z:0.00}) [s: {speed2}]";
        }

        // Elapsed seconds since the last save or respawn, shown under the velocity line.
        if (segmentActive)
        {
            float segmentTime = Time.time - segmentStartTime;
            velText.text += $"\nSegment: {segmentTime:0.000}";
        }

        // Field of view is forced to 90 every frame.
        playerCamera.fieldOfView = 90f;
    }

    public void SetShowPos(bool v)
    {
        cl_showpos = v;
        if (cl_showposObj != null)
        {
            cl_showposObj.SetActive(v);
        }
    }

    /// <summary>
    /// Turning the ghost on wipes the previous recording; turning it off starts playback of what
    /// was recorded.
    /// </summary>
    void ToggleGhost()
    {
        ghostOn = !ghostOn;

        if (ghostOn)
        {
            ghostPos.Clear();
            ghostPlaying = false;
            Debug.Log("Ghost Recording ON");
        }
        else
        {
            StartGhostPlayback();
        }
    }
    
    void StartGhostPlayback()
    {
        // The capsule is created once and reused; its collider is disabled so the player does not
        // collide with it.
        if (ghost == null)
        {
            ghost = GameObject.CreatePrimitive(PrimitiveType.Capsule);
            ghost.GetComponent<Collider>().enabled = false;
            ghost.GetComponent<Renderer>().material.color = Color.cyan;
        }

        ghostIndex = 0;
        ghostPlaying = true;
    }
   
    /// <summary>
    /// Stores the current position in the active slot, persists it if enabled, and restarts the
    /// segment timer.
    /// </summary>
    void SavePosition()
    {
        savedPosL[currentSlot] = transform.position;
        slotUsed[currentSlot] = true;

        if (saveBetweenSessions)
            SaveSlotToPrefs(currentSlot);

        segmentStartTime = Time.time;
        segmentActive = true;
        Debug.Log("Saved to Slot " + (currentSlot+1));
    }

    void RespawnAtSavedPosition()
    {
        // An empty slot only logs a warning.
        if (!slotUsed[currentSlot])
        {
            Debug.LogWarning("Slot empty!");
            return;
        }

        StartCoroutine(RespawnRoutine());
    }
    /// <summary>
    /// Destroys the capsule and empties the recording; called on reset.
    /// </summary>
    void ClearGhost()
    {
        ghostPos.Clear();
        ghostPlaying = false;
        ghostIndex = 0;

        if (ghost != null)
        {
            Destroy(ghost);
            ghost = null;
        }

        Debug.Log("Ghost cleared.");
    }
    /// <summary>
    /// Teleports to the active slot, stops the speedrun timer, and levels the camera pitch while
    /// keeping the body's yaw.
    /// </summary>
    System.Collections.IEnumerator RespawnRoutine()
    {
        speedrunTimer?.StopTimer();
    
        playerInputEnabled = false;
        // The controller is disabled during the teleport so the direct position assignment is not
        // overridden.
        characterController.enabled = false;

        transform.position = savedPosL[currentSlot];
        moveDirection = Vector3.zero;
        rotationX = 0;
        playerCamera.transform.localRotation = Quaternion.identity;

        characterController.enabled = true;
        // Waits one frame before input is restored.
        yield return null;

        // Starts the next frame with upward speed, as if jumping out of the checkpoint.
        if (autoResumeJump)
            moveDirection.y = jumpSpeed;

        playerInputEnabled = true;

        segmentStartTime = Time.time;
    }

    void SelectSlot(int index)
    {
        currentSlot = index;
        Debug.Log("Selected Slot " + (index+1));
    }

    /// <summary>
    /// Only the used flag is cleared; the position stays in savedPosL.
    /// </summary>
    void ClearSlot(int index)
    {
        slotUsed[index] = false;
        Debug.Log("Cleared Slot " + (index+1));
    }

    /// <summary>
    /// Keys look like "slot2_x"; writes seven floats and a used flag for the slot.
    /// </summary>
    void SaveSlotToPrefs(int slot)
    {
        PlayerPrefs.SetFloat("slot" + slot + "_x", savedPosL[slot].x);
        PlayerPrefs.SetFloat("slot" + slot + "_y", savedPosL[slot].y);
        PlayerPrefs.SetFloat("slot" + slot + "_z", savedPosL[slot].z);

        PlayerPrefs.SetFloat("slot" + slot + "_rx", savedAngL[slot].x);
        PlayerPrefs.SetFloat("slot" + slot + "_ry", savedAngL[slot].y);
        PlayerPrefs.SetFloat("slot" + slot + "_rz", savedAngL[slot].z);
        PlayerPrefs.SetFloat("slot" + slot + "_rw", savedAngL[slot].w);

        PlayerPrefs.SetInt("slot" + slot + "_used", 1);
    }

    /// <summary>
    /// Restores only slots whose used flag is 1; all others keep their defaults.
    /// </summary>
    void LoadSlotsFromPrefs()
    {
        for (int i = 0; i < 5; i++)
        {
            if (PlayerPrefs.GetInt("slot" + i + "_used", 0) == 1)
            {
                savedPosL[i] = new Vector3(
                    PlayerPrefs.GetFloat("slot" + i + "_x"),
                    PlayerPrefs.GetFloat("slot" + i + "_y"),
                    PlayerPrefs.GetFloat("slot" + i + "_z")
                );

                savedAngL[i] = new Quaternion(
                    PlayerPrefs.GetFloat("slot" + i + "_rx"),
                    PlayerPrefs.GetFloat("slot" + i + "_ry"),
                    PlayerPrefs.GetFloat("slot" + i + "_rz"),
                    PlayerPrefs.GetFloat("slot" + i + "_rw")
                );

                slotUsed[i] = true;
            }
        }
    }
}
