/*
 * Captures the main camera's view inside a UI rectangle to a PNG in the temporary cache folder and
 * hands that file to NativeShare. Share runs only one capture at a time: isProcessing stays set
 * until OnApplicationFocus reports that focus has returned after the share sheet. _turnOffButton
 * is hidden on Awake and during capture, and shown again once the file is written.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class ScreenshotShare : MonoBehaviour
{
    [SerializeField] private Canvas _canvas;
    [SerializeField] private RectTransform _rect;
    [SerializeField] private GameObject _turnOffButton;

    private bool isFocus;
    private bool isProcessing;

    private const string ScreenshotName = "xxxxx.png";
    private const string ShareSubject = "色块问路";
    private const string ShareMessage = "https://www.xxxx.com/xxxx";


    private void OnApplicationFocus(bool focus)
    {
        isFocus = focus;
    }

    public void Share()
    {
        Debug.Log("enter ScreenshotShare:Share job....");
        if (!isProcessing)
            StartCoroutine(CaptureRoutine());
    }
    
    IEnumerator CaptureRoutine()
    {
        Debug.Log("enter ScreenshotShare:CaptureRoutine job....");

        isProcessing = true;
        _turnOffButton.SetActive(false);
        yield return new WaitForEndOfFrame();

        var filePath = Application.temporaryCachePath + "/" + ScreenshotName;

        var srcCamera = Camera.main;

        // Treats the rect's position as its centre and subtracts half the scaled size to get the
        // bottom-left corner. Example: position (540, 960), sizeDelta (400, 300) and scale factor
        // 2 give x 140, y 660, width 800, height 600.
        var captureRect = new Rect(
            _rect.position - new Vector3(_rect.sizeDelta.x * 0.5f * _canvas.scaleFactor,
                _rect.sizeDelta.y * 0.5f * _canvas.scaleFactor), _rect.sizeDelta * _canvas.scaleFactor
        );
        var captureTexture =
            new RenderTexture((int) _canvas.pixelRect.width, (int) _canvas.pixelRect.height, 24);
        srcCamera.targetTexture = captureTexture;

        var texture = new Texture2D((int) captureRect.width, (int) captureRect.height, TextureFormat.RGB24, false);

        // ReadPixels copies the rect from the active render texture into the Texture2D at (0, 0).
        // Both targets are then reset so the camera draws to the screen again.
        srcCamera.Render();
        RenderTexture.active = captureTexture;
        texture.ReadPixels(
            new Rect(captureRect.x, captureRect.y, (int) captureRect.width, (int) captureRect.height), 0, 0);
        srcCamera.targetTexture = null;
        RenderTexture.active = null;
        Destroy(captureTexture);

        var bytes = texture.EncodeToPNG();
        // Each capture overwrites the same file name.
        File.WriteAllBytes(filePath, bytes);

        Destroy(texture);

        _turnOffButton.SetActive(true);
        yield return new WaitForSeconds(.5f);

        // The share sheet takes the focus; the flag clears only when it comes back.
        isFocus = false;
        new NativeShare()
            .AddFile(filePath)
            .SetSubject("title name")
            .SetText("https://www.xxx.com")
            .Share();
        
        yield return new WaitUntil(() => isFocus);
        isProcessing = false;
    }

    private void Awake()
    {
        _turnOffButton.SetActive(false);
    }
}
