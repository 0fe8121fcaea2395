// Stand-in for the Android audio recorder plug-in. The microphone is a device and is not rebuilt: a
// recording is silence for as long as it runs in engine time, written and read as a real 16-bit PCM WAV file.
using System;
using System.Collections;
using System.IO;
using System.Text;
using UnityEngine;

public static class AudioRecorderAndroidManager
{
    public static Action<string> startRecordingFailedEvent;
    public static Action<string> stopRecordingFailedEvent;
    public static Action<string> stopRecordingFinishedEvent;
}

public static class AudioRecorderAndroid
{
    const int SampleRate = 8000;

    /// <summary>
    /// The host says whether the device lets the app use its microphone.
    /// </summary>
    public static bool microphoneAllowed = true;

    static string recordingPath;
    static float startTime;

    public static void startRecording(string filePath)
    {
        if (!microphoneAllowed || !Directory.Exists(Path.GetDirectoryName(filePath)))
        {
            Engine.coroutines.Add(StartFailed(microphoneAllowed ? "no folder for " + filePath : "no microphone"));
            return;
        }
        recordingPath = filePath;
        startTime = Time.time;
    }

    /// <summary>
    /// The device reports the failure in a later frame, after startRecording has returned.
    /// </summary>
    static IEnumerator StartFailed(string error)
    {
        AudioRecorderAndroidManager.startRecordingFailedEvent?.Invoke(error);
        yield break;
    }

    /// <summary>
    /// Writes the recording as mono 16-bit PCM.
    /// </summary>
    public static void stopRecording()
    {
        if (recordingPath == null)
        {
            AudioRecorderAndroidManager.stopRecordingFailedEvent?.Invoke("not recording");
            return;
        }
        int bytes = (int)((Time.time - startTime) * SampleRate) * 2;
        using (var writer = new BinaryWriter(File.Create(recordingPath)))
        {
            writer.Write("RIFF"u8);
            writer.Write(36 + bytes);
            writer.Write("WAVEfmt "u8);
            writer.Write(16);
            writer.Write((short)1);
            writer.Write((short)1);
            writer.Write(SampleRate);
            writer.Write(SampleRate * 2);
            writer.Write((short)2);
            writer.Write((short)16);
            writer.Write("data"u8);
            writer.Write(bytes);
            writer.Write(new byte[bytes]);
        }
        string file = recordingPath;
        recordingPath = null;
        AudioRecorderAndroidManager.stopRecordingFinishedEvent?.Invoke(file);
    }

    /// <summary>
    /// Loads in the next frame: an AudioClip of the file's length to onSuccess, or the reason to onFailure.
    /// </summary>
    public static IEnumerator loadAudioFileAtPath(string filePath, Action<string> onFailure, Action<AudioClip> onSuccess)
    {
        yield return null;
        if (!File.Exists(filePath))
        {
            onFailure("no file " + filePath);
            yield break;
        }
        byte[] wav = File.ReadAllBytes(filePath);
        int byteRate = 0, dataSize = -1;
        bool riff = wav.Length >= 12 && Encoding.ASCII.GetString(wav, 0, 4) == "RIFF";
        for (int at = 12; riff && at + 8 <= wav.Length; at += 8 + BitConverter.ToInt32(wav, at + 4))
        {
            string chunk = Encoding.ASCII.GetString(wav, at, 4);
            if (chunk == "fmt ")
                byteRate = BitConverter.ToInt32(wav, at + 16);
            else if (chunk == "data")
                dataSize = BitConverter.ToInt32(wav, at + 4);
        }
        if (byteRate <= 0 || dataSize < 0)
            onFailure("not a WAV file: " + filePath);
        else
            onSuccess(new AudioClip { name = Path.GetFileNameWithoutExtension(filePath), length = (float)dataSize / byteRate });
    }
}
