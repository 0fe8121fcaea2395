/*
 * Records audio through the AudioRecorderAndroid plugin into a randomly numbered .wav file, plays
 * it back on Source at lowered pitch, and moves the Zombie between listening, idle and talking
 * states. Start subscribes to the plugin's events, whose callbacks store the finished file path,
 * clear IsRecording and reset the state. PlayRecording then loads that stored path in a coroutine.
 * Every step appends a line to Output, a running text log.
 */
using System;
using System.IO;
using UnityEngine;

public class MusicController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it is null before this component wakes, and a second MusicController
    /// overwrites it.
    /// </summary>
    public static MusicController Instance;

    public AudioSource Source;

    public int ActiveSound;
    public bool IsRecording;
    public string SoundFileName;
    public string Output;

    private void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        // Handlers run in subscription order, so SoundFileName already holds the finished path
        // when FinishRecord runs.
        AudioRecorderAndroidManager.stopRecordingFinishedEvent += (file) =>
        {
            SoundFileName = file;
        };

        AudioRecorderAndroidManager.stopRecordingFinishedEvent += (file) => FinishRecord(file);
        AudioRecorderAndroidManager.startRecordingFailedEvent += (error) => StartRecordFail(error);
        AudioRecorderAndroidManager.stopRecordingFailedEvent += (error) => StopRecordFail(error);

        Output = string.Empty;
    }

    public void DeleteRecording()
    {
        File.Delete(SoundFileName);

        Output += "Deleting...\n";
    }

    public void StartRecording()
    {
        // Random.value lies between 0 and 1 inclusive, so the number runs from 0 to 100; 0.437
        // gives 43 and the file audioFile43.wav.
        int fileNumber = (int)(UnityEngine.Random.value * 100);

        string finalFilename = string.Format("audioFile{0}", fileNumber) + ".wav";

        Output = Output + "Start record. File: " + finalFilename + "\n";

        AudioRecorderAndroid.startRecording(MusicController.GetDataPath() + @"/" + finalFilename);

        // IsRecording stays true until FinishRecord, OnFail, OnSuccess or StartRecordFail clears
        // it.
        Zombie.Instance.ChangeState(BasicState.ST_LISTENING);
        IsRecording = true;
    }

    public void StopRecording()
    {
        Output += "Stop record\n";

        AudioRecorderAndroid.stopRecording();
    }

    public void FinishRecord(string _message)
    {
        Output += "Finish record\n";


        IsRecording = false;
        Zombie.Instance.ChangeState(BasicState.ST_IDLE);
    }

    public void PlayRecording()
    {
        // An unset name, null or the empty string the inspector leaves, is caught here, so nothing
        // plays until a recording has finished.
        if (string.IsNullOrEmpty(SoundFileName))
        {
            Output += "attempted to play a file that doesn't yet exist\n";
            return;
        }

        Output = Output + "Play record. file - " + this.SoundFileName + "\n";

        // The load runs as a coroutine, so playback starts in OnSuccess on a later frame rather
        // than here.
        StartCoroutine(AudioRecorderAndroid.loadAudioFileAtPath(this.SoundFileName, (message) =>
        {
            OnFail(message);
        }, (clip) =>
        {
            OnSuccess(clip);
        }));
    }

    public void StopPlaying()
    {
        Source.Stop();
    }

    public void OnFail(string _message)
    {
        Output += "Fail after record\n";
        Zombie.Instance.ChangeState(BasicState.ST_IDLE);
        IsRecording = false;
    }

    public void OnSuccess(AudioClip _clip)
    {
        Output += "Success after record\n";
        Source.clip = _clip;
        // A pitch below 1 plays the clip slower and lower than it was recorded.
        Source.pitch = 0.85f;
        Source.Play();
        Zombie.Instance.ChangeState(BasicState.ST_TALKING);

        IsRecording = false;
    }

    public void StartRecordFail(string error)
    {
        Output = Output + "StartRecord: " + error + "\n";
        Zombie.Instance.ChangeState(BasicState.ST_IDLE);
        IsRecording = false;
        Zombie.Instance.RecButton.isChecked = false;
    }

    public void StopRecordFail(string error)
    {
        Output = Output + "StopRecord: " + error + "\n";
    }


    public static string GetDataPath()
    {
        string dataPath = null;
        switch (Application.platform)
        {
            // Android uses persistentDataPath, iOS drops the last 23 characters of dataPath and
            // appends Documents, and every other platform, the editor included, uses a Sources
            // folder under dataPath.
            case RuntimePlatform.Android:
                dataPath = Application.persistentDataPath;
                break;
            case RuntimePlatform.IPhonePlayer:
                dataPath = (Application.dataPath.Substring(0, Application.dataPath.Length - 23) + "Documents");
                break;
            default:
                dataPath = Application.dataPath + "/Sources";
                break;
        }

        return dataPath;
    }
}
