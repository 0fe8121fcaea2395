/*
 * Resets the recording and playback timers to zero and both flags to false when the component
 * starts; Update and PrepareData have empty bodies, so nothing else reads these fields.
 */
using UnityEngine;

public class Recorder : MonoBehaviour
{
    private int offset;
    private float[] samples;
    private int recordStartPosition;
    private int recordEndPosition;
    private float recordLimitTimer;
    private float recordStartTimer;
    private float recordEndTimer;
    private bool isPlayback;
    private bool isRecording;

    void Start()
    {
        recordLimitTimer = 0f;
        recordStartTimer = 0f;
        recordEndTimer = 0f;
        isPlayback = false;
        isRecording = false;
    }

    void Update()
    {
    }

    private void PrepareData(float scale)
    {
    }
}
