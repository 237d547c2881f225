/*
 * Reads player input from an Input System action asset and exposes it as polled properties through
 * one persistent static instance. Awake claims the instance, looks up each action by its
 * serialized name in a single action map, and then RegisterInputActions attaches callbacks that
 * write the properties. Vectors and held buttons follow the performed and canceled events.
 * Press-only flags are set by callbacks and cleared every frame in LateUpdate.
 */
using UnityEngine;
using UnityEngine.InputSystem;





public class PlayerInputHandler : MonoBehaviour
{
    [Header("Input Actions")]
    [SerializeField] InputActionAsset playerControls;

    [Header("Action Maps")]
    [SerializeField] string actionMapName = "PlayerBase";

    InputAction moveAction;
    InputAction lookAction;
    public InputAction escapeAction;
    InputAction sprintAction;
    public InputAction resetAction;
    InputAction saveCheckpointAction;
    InputAction respawnCheckpointAction;
    InputAction toggleGhostAction;
    InputAction clearCheckpointAction;
    InputAction toggleTrainingAction;
    InputAction slot1Action;
    InputAction slot2Action;
    InputAction slot3Action;
    InputAction slot4Action;
    InputAction slot5Action;

    [Header("Action Names")]
    [SerializeField] string move = "Movement";
    [SerializeField] string look = "Look";
    [SerializeField] string escape = "Escape";
    [SerializeField] string sprint = "Sprint";
    [SerializeField] public string reset = "Reset";
    [SerializeField] public string saveCheckpoint = "saveCheckpoint";
    [SerializeField] public string respawnCheckpoint = "respawnCheckpoint";
    [SerializeField] public string toggleGhost = "toggleGhost";
    [SerializeField] public string clearCheckpoint = "clearCheckpoint";
    [SerializeField] public string toggleTraining = "toggleTraining";
    [SerializeField] public string slot1 = "slot1";
    [SerializeField] public string slot2 = "slot2";
    [SerializeField] public string slot3 = "slot3";
    [SerializeField] public string slot4 = "slot4";
    [SerializeField] public string slot5 = "slot5";

    public Vector2 MoveInput { get; private set; }
    public Vector2 LookInput { get; private set; }

    /// <summary>
    /// Set on performed and cleared only on canceled, so it stays true while the button is held.
    /// </summary>
    public bool EscapeTriggered { get; private set; }

    /// <summary>
    /// A held flag like EscapeTriggered: it is not touched by LateUpdate.
    /// </summary>
    public bool SprintTriggered { get; private set; }

    /// <summary>
    /// Set on performed and cleared both on canceled and in LateUpdate, so it reads true only for
    /// the rest of the frame of the press, even while the button stays held.
    /// </summary>
    public bool ResetTriggered { get; private set; }

    /// <summary>
    /// This flag and the ones below are one-frame pulses: only performed sets them and only
    /// LateUpdate clears them.
    /// </summary>
    public bool SaveCheckpointTriggered { get; private set; }

    public bool RespawnCheckpointTriggered { get; private set; }

    public bool ToggleGhostTriggered { get; private set; }

    public bool ClearCheckpointTriggered { get; private set; }

    public bool ToggleTrainingTriggered { get; private set; }

    /// <summary>
    /// The slot flags work the same way, and several can be true in one frame if several keys were
    /// pressed.
    /// </summary>
    public bool Slot1Triggered { get; private set; }
    public bool Slot2Triggered { get; private set; }
    public bool Slot3Triggered { get; private set; }
    public bool Slot4Triggered { get; private set; }
    public bool Slot5Triggered { get; private set; }





    /// <summary>
    /// Set by the first instance to wake; any later copy destroys its own GameObject.
    /// </summary>
    public static PlayerInputHandler Instance { get; private set; }

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            // Keeps the handler and its bound actions alive across scene loads.
            DontDestroyOnLoad(gameObject);
            Debug.Log("PlayerInputHandler instance created.");
        }
        else
        {
            Destroy(gameObject);
        }
        moveAction = playerControls.FindActionMap(actionMapName).FindAction(move);
        lookAction = playerControls.FindActionMap(actionMapName).FindAction(look);
        escapeAction = playerControls.FindActionMap(actionMapName).FindAction(escape);
        sprintAction = playerControls.FindActionMap(actionMapName).FindAction(sprint);
        resetAction = playerControls.FindActionMap(actionMapName).FindAction(reset);
        saveCheckpointAction = playerControls.FindActionMap(actionMapName).FindAction(saveCheckpoint);
        respawnCheckpointAction = playerControls.FindActionMap(actionMapName).FindAction(respawnCheckpoint);
        toggleGhostAction = playerControls.FindActionMap(actionMapName).FindAction(toggleGhost);
        clearCheckpointAction = playerControls.FindActionMap(actionMapName).FindAction(clearCheckpoint);
        toggleTrainingAction = playerControls.FindActionMap(actionMapName).FindAction(toggleTraining);
        slot1Action = playerControls.FindActionMap(actionMapName).FindAction(slot1);
        slot2Action = playerControls.FindActionMap(actionMapName).FindAction(slot2);
        slot3Action = playerControls.FindActionMap(actionMapName).FindAction(slot3);
        slot4Action = playerControls.FindActionMap(actionMapName).FindAction(slot4);
        slot5Action = playerControls.FindActionMap(actionMapName).FindAction(slot5);
        RegisterInputActions();
    }

    void RegisterInputActions()
    {
        // Reads the vector each time the value changes. Canceled resets it to zero, so a released
        // stick or key does not leave the last direction in place.
        moveAction.performed += context => { MoveInput = context.ReadValue<Vector2>(); };
        moveAction.canceled += context => { MoveInput = Vector2.zero; };

        lookAction.performed += context => { LookInput = context.ReadValue<Vector2>(); };
        lookAction.canceled += context => { LookInput = Vector2.zero; };

        escapeAction.performed += context => { EscapeTriggered = true; };
        escapeAction.canceled += context => { EscapeTriggered = false; };

        sprintAction.performed += context => { SprintTriggered = true; };
        sprintAction.canceled += context => { SprintTriggered = false; };

        resetAction.performed += context => { ResetTriggered = true; };
        resetAction.canceled += context => { ResetTriggered = false; };

        // These have no canceled handler, so releasing the button is ignored and the flag waits
        // for LateUpdate.
        saveCheckpointAction.performed += _ => SaveCheckpointTriggered = true;
        respawnCheckpointAction.performed += _ => RespawnCheckpointTriggered = true;
        toggleGhostAction.performed += _ => ToggleGhostTriggered = true;
        clearCheckpointAction.performed += _ => ClearCheckpointTriggered = true;
        toggleTrainingAction.performed += _ => ToggleTrainingTriggered = true;

        slot1Action.performed += _ => Slot1Triggered = true;
        slot2Action.performed += _ => Slot2Triggered = true;
        slot3Action.performed += _ => Slot3Triggered = true;
        slot4Action.performed += _ => Slot4Triggered = true;
        slot5Action.performed += _ => Slot5Triggered = true;
    }



    /// <summary>
    /// LateUpdate runs after every Update, so scripts polling these flags in Update see a press as
    /// true once before it is cleared. Escape and Sprint are left alone because they track held
    /// state.
    /// </summary>
    void LateUpdate()
    {
        SaveCheckpointTriggered = false;
        RespawnCheckpointTriggered = false;
        ToggleGhostTriggered = false;
        ClearCheckpointTriggered = false;
        ToggleTrainingTriggered = false;
        Slot1Triggered = false;
        Slot2Triggered = false;
        Slot3Triggered = false;
        Slot4Triggered = false;
        Slot5Triggered = false;
        ResetTriggered = false;
    }


}
