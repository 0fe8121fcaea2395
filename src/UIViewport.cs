using UnityEngine;

/// <summary>
/// This script allows you to create a viewport inside your game world that will present a view defined by two transforms.
/// This is possible thanks to Unity's camera.rect property.
/// Note that Unity 3.5's Render Textures are a more robust solution.
/// </summary>

[AddComponentMenu("NGUI/UI/Viewport Camera")]
[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
public class UIViewport : MonoBehaviour
{
    /// <summary>
    /// Camera from which the size of the panel should be taken.
    /// </summary>

    public Camera sourceCamera;

    /// <summary>
    /// Top-left anchor for the viewport.
    /// </summary>

    public Transform topLeft;

    /// <summary>
    /// Bottom-right anchor for the viewport.
    /// </summary>

    public Transform bottomRight;

    /// <summary>
    /// The orthographic size when the transforms are exactly 100 (one unit) apart.
    /// </summary>

    public float fullSize = 1f;

    Camera mCam;

    /// <summary>
    /// Cache the expected components.
    /// </summary>

    void Start()
    {
        // Without an assigned source camera the main camera is used, so the anchors are assumed
        // visible to it.
        mCam = camera;
        
        if (sourceCamera == null)
            sourceCamera = Camera.main;
    }

    /// <summary>
    /// Update the viewport rect.
    /// </summary>

    void LateUpdate()
    {
        // Both anchors are needed to define the rect; while either is unset the camera keeps its
        // last rect and size.
        if (topLeft != null && bottomRight != null)
        {
            Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
            Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);

            // Anchors are converted to 0..1 viewport fractions, with the rect's origin at
            // bottom-right's y. Example: on 1000x500, tl (100,400) and br (600,150) give x 0.1, y
            // 0.3, w 0.5, h 0.5.
            Rect rect = new Rect(tl.x / Screen.width, br.y / Screen.height, (br.x - tl.x) / Screen.width, (tl.y - br.y) / Screen.height);
            // The orthographic size scales with the rect's height; a 0.5 height with fullSize 1
            // gives size 0.5.
            float size = fullSize * rect.height;

            // Assigned only on change, so unchanged frames do not write camera properties.
            if (rect != mCam.rect) mCam.rect = rect;
            if (mCam.orthographicSize != size) mCam.orthographicSize = size;
        }
    }
}
