/*
 * Shrinks this RectTransform to the device safe area once at start. Safe-area insets in screen
 * pixels are scaled into canvas units and applied as edge offsets, and the canvas scaler's
 * reference height then grows by the top and bottom insets.
 */
using UnityEngine;
using UnityEngine.UI;

public class SafeArea : MonoBehaviour
{
    [SerializeField] RectTransform _CanvasRect;

    RectTransform rectTransform;

    public float sim;

    Vector2 size;


    void Start()
    {
        rectTransform = GetComponent<RectTransform>();


        // Both ratios are canvas width over screen width.
        float screenToCanvasHeightRatio = _CanvasRect.rect.width / Screen.width;
        float screenToCanvasWidthRatio = _CanvasRect.rect.width / Screen.width;
        // With canvas and screen the same width the ratio is 1, so a 2400-pixel-high screen with
        // safe-area yMax 2300 gives -100, which moves the top edge down 100 units.
        float calculatedTopInCanvas = (Screen.safeArea.yMax - Screen.height) * screenToCanvasWidthRatio;
        float calculatedBottomInCanvas = Screen.safeArea.yMin * screenToCanvasWidthRatio;
        float calculatedLeftInCanvas = Screen.safeArea.xMin * screenToCanvasHeightRatio;
        float calculatedRightInCanvas = (Screen.safeArea.xMax - Screen.width) * screenToCanvasHeightRatio;

        rectTransform.offsetMax = new Vector2(calculatedRightInCanvas, calculatedTopInCanvas);
        rectTransform.offsetMin = new Vector2(calculatedLeftInCanvas, calculatedBottomInCanvas);

        CanvasScaler scaler = _CanvasRect.GetComponent<CanvasScaler>();
        scaler.referenceResolution = new Vector2(scaler.referenceResolution.x, scaler.referenceResolution.y + Mathf.Abs(calculatedTopInCanvas) + Mathf.Abs(calculatedBottomInCanvas));
    }
}
