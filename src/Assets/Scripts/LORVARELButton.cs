/*
 * Drives a UI button's look each frame from hover and left-mouse state. It swaps the Image sprite
 * between default, hover, press and disabled sprites, shifts the button 6 units down while
 * pressed, tints its text or icon white while pressed and black otherwise, and plays the down and
 * up sounds. The pointer enter and exit callbacks set isHovered, which Update reads together with
 * the mouse button. Start must run before Update acts, because it caches the Image, the Button and
 * the rest position.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Button))]
[RequireComponent(typeof(Image))]
[RequireComponent(typeof(CanvasRenderer))]
[RequireComponent(typeof(RectTransform))]

public class LORVARELButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [Header("LORVAREL Button")]
    [Space(20)]
    public bool isEnabled = true;
    /// <summary>
    /// Chooses whether the icon or the text is shown in Start and tinted in Update.
    /// </summary>
    public bool isIconButton = false;
    /// <summary>
    /// When true, Start records the rest position and a press moves the button down from it.
    /// </summary>
    public bool hasMovement = true;
    
    [Space(20)]
    [Header("Generelle Konfigurationsparameter")]
    public UnityEngine.EventSystems.EventSystem eventSystem;
    /// <summary>
    /// Cached from the required Image in Start; Update rewrites its sprite every frame.
    /// </summary>
    private UnityEngine.UI.Image buttonSprite;
    public TMPro.TMP_Text buttonText;
    public UnityEngine.UI.Image buttonIcon;

    [Space(20)]
    [Header("Kobolde")]
    public Sprite defaultSprite;
    public Sprite hoverSprite;
    public Sprite pressSprite;
    public Sprite disabledSprite;


    [Space(20)]
    [Header("Audio")]
    
    public AudioSource buttonDown;
    public AudioSource buttonUp;
    [Space(20)]
    
    [HideInInspector] public bool isHovered = false;
    /// <summary>
    /// Set on mouse down and cleared on mouse up, both only while hovered.
    /// </summary>
    [HideInInspector] public bool isPressed = false;

    public RectTransform buttonTextTransform;
    public RectTransform buttonTransform;
    public Button buttonButton;
    /// <summary>
    /// World-space rest position captured in Start; restored on release and whenever the pointer is
    /// outside.
    /// </summary>
    public float defaultX;
    public float defaultY;

    
    /// <summary>
    /// Clears hover and press state on each enable, so a button hidden mid-press does not come back
    /// looking pressed.
    /// </summary>
    void OnEnable()
    {
        isHovered = false;
        isPressed = false;
    }


    // grab all the components
    void Start()
    {
        buttonSprite = GetComponent<Image>();
        buttonSprite.sprite = defaultSprite;
        // Stays null when no text is assigned.
        buttonTextTransform = buttonText != null ? buttonText.GetComponent<RectTransform>() : null;
        buttonTransform = GetComponent<RectTransform>();
        buttonButton = GetComponent<Button>();
        if (hasMovement)
        {
            // Uses the world position, not the anchored position, so a moved or resized layout
            // after Start is not reflected.
            defaultX = buttonTransform.transform.position.x;
            defaultY = buttonTransform.transform.position.y;
        }

        if (isIconButton)
        {
            //ICON ACTIVE
            if (buttonIcon != null)
            {
                buttonIcon.gameObject.SetActive(true);
            }

            //TEXT INACTIVE
            if (buttonText != null)
            {
                buttonText.gameObject.SetActive(false);
            }
        }
        else
        {
            //ICON INACTIVE
            if (buttonIcon != null)
            {
                buttonIcon.gameObject.SetActive(false);
            }

            //TEXT ACTIVE
            if (buttonText != null)
            {
                buttonText.gameObject.SetActive(true);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Checked every frame, so toggling isEnabled takes effect on the next frame and
        // re-enabling restores interactable.
        if (isEnabled)
        {
            if (buttonButton != null)
            {
                buttonButton.interactable = true;
            }


            if (isHovered)
            {
                // Keeps the press sprite while the mouse is held.
                if (!isPressed)
                {
                    buttonSprite.sprite = hoverSprite;
                }

                // A press counts only if the pointer is over the button at the moment the mouse
                // goes down.
                if (Input.GetMouseButtonDown(0))
                {
                    if (hasMovement)
                    {
                        // Example: defaultY 300 gives 294 while pressed; the two-argument Vector3
                        // sets z to 0.
                        buttonTransform.transform.position = new Vector3(defaultX, defaultY - 6);
                    }

                    buttonDown.Play();

                    isPressed = true;

                    buttonSprite.sprite = pressSprite;
                    if (isIconButton)
                    {
                        buttonIcon.color = new Color(1f, 1f, 1f);
                    }
                    else
                    {
                        buttonText.color = new Color(1f, 1f, 1f);
                    }
                }
                // Release is handled only while still hovered, returning the button to rest with
                // the hover sprite.
                if (Input.GetMouseButtonUp(0))
                {
                    if (hasMovement)
                    {
                        buttonTransform.transform.position = new Vector3(defaultX, defaultY);
                    }

                    buttonUp.Play();
                    isPressed = false;

                    buttonSprite.sprite = hoverSprite;

                    if (isIconButton)
                    {
                        buttonIcon.color = new Color(0f, 0f, 0f);
                    }
                    else
                    {
                        buttonText.color = new Color(0f, 0f, 0f);
                    }
                }
            }
            else
            {
                // Pointer outside: the rest position, default sprite and black tint are reapplied
                // every frame.
                if (hasMovement)
                {
                    buttonTransform.transform.position = new Vector3(defaultX, defaultY);
                }

                buttonSprite.sprite = defaultSprite;
                if (isIconButton)
                {
                    buttonIcon.color = new Color(0f, 0f, 0f);
                }
                else
                {
                    buttonText.color = new Color(0f, 0f, 0f);
                }
            }
        }
        else
        {
            // Disabled: shows the disabled sprite and blocks clicks, with no sound or movement.
            buttonSprite.sprite = disabledSprite;
            buttonButton.interactable = false;
        }
    }
    public void OnPointerEnter(PointerEventData eventData)
    {
        isHovered = true;
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        isHovered = false;
    }
}
