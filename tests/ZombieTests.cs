/*
 * Drives the toy through the Scene helper's text commands and checks the status lines they return.
 * Each command given to Run, such as "wait 1", "click x y", "Zombie Feed" or "RecButton OnClick",
 * yields a line the tests search for the state number, playing clips as object:clip, spawned
 * objects as "+ name (position)", removed ones as "- name", the sounds and the button labels. Each
 * test starts from a new Scene with the zombie idle in state 0, and looks objects up in the
 * engine's static list through Find. Tests that change static settings, such as the console
 * writers or the microphone flag, set them back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine's state is static: one scene at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// What the toy does, through the example's scene, then the rules that it rests on.
/// </summary>
public class ZombieTests
{
    /// <summary>
    /// xUnit builds a new instance for every test, so each test gets its own freshly built scene.
    /// </summary>
    readonly Scene scene = new Scene();

    /// <summary>
    /// The id of the zombie's current state: 0 idle, 2 an idle act, 7 walking, 10 ragdoll, 11 chest
    /// game, as the tests below show.
    /// </summary>
    int State => scene.zombie.CurrentState.id;
    AudioSource Sound => scene.zombie.AudioControllerScript.ASource;

    /// <summary>
    /// First match by name; it throws if no object has that name.
    /// </summary>
    static GameObject Find(string name) => Engine.objects.First(g => g.name == name);

    /// <summary>
    /// Presses the record button, waits, and presses it again, returning the status line from the
    /// second press, which ends the recording.
    /// </summary>
    string Record(float seconds)
    {
        scene.Run("RecButton OnClick");
        scene.Run("wait " + seconds);
        return scene.Run("RecButton OnClick");
    }

    [Fact]
    public void StartIdlesAndInitsTheAds()
    {
        // Standard output is captured only while the scene is built, because the ads start-up
        // writes its init call there; the real writer is put back before asserting.
        var console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        var started = new Scene();
        Console.SetOut(console);
        Assert.Contains("state 0 | clips zombie:idle |", started.Status());
        Assert.Contains("TapjoyAndroid.init", output.ToString());
    }

    [Fact]
    public void IdleActsAfterSevenSeconds()
    {
        // At 6.9 s the zombie is still idle; 0.3 s later, at 7.2 s, it has started one of the two
        // idle acts.
        Assert.Contains("state 0", scene.Run("wait 6.9"));
        scene.Run("wait 0.3");
        Assert.Equal(2, State);
        Assert.True(scene.zombie.model.animation["dropEye"].enabled || scene.zombie.model.animation["scratch"].enabled);
        Assert.Contains("state 0 | clips zombie:idle |", scene.Run("wait 1.1"));
    }

    [Fact]
    public void SleepsInACoffinUntilAPress()
    {
        string line = scene.Run("Zombie Sleep");
        Assert.Contains("state 1 | clips zombie:sleepStart2 |", line);
        // A status entry starting with "+" is an object added during that command, with its
        // position.
        Assert.Contains("+ Coffin(Clone) (0, 0, 0)", line);
        Assert.StartsWith("PoyavlenieGroba", Sound.clip.name);
        Assert.Contains("clips zombie:sleepIdle2, Coffin(Clone):sleepIdle2 |", scene.Run("wait 2"));
        line = scene.Run("click 400 300");
        Assert.Contains("clips zombie:sleepEnd2, Coffin(Clone):sleepEnd2 |", line);
        // The four wood hits land at the corners x = ±3.5, z = -3.9 and -10.
        Assert.Contains("+ GroundWoodHit(Clone) (-3.5, 0, -3.9), GroundWoodHit(Clone) (-3.5, 0, -10), GroundWoodHit(Clone) (3.5, 0, -10), GroundWoodHit(Clone) (3.5, 0, -3.9)", line);
        line = scene.Run("wait 1.1");
        Assert.Contains("state 0 | clips zombie:idle |", line);
        // An entry starting with "-" is an object removed during that command.
        Assert.Contains("- Coffin(Clone)", line);
    }

    [Fact]
    public void EatsWithAFoodProp()
    {
        string line = scene.Run("Zombie Feed");
        Assert.Contains("state 5 | clips zombie:eat |", line);
        Assert.Contains("+ Food(Clone) (0, 0, 0)", line);
        line = scene.Run("wait 1.1");
        Assert.Contains("state 0 | clips zombie:idle |", line);
        Assert.Contains("- Food(Clone)", line);
    }

    [Fact]
    public void Shoots()
    {
        string line = scene.Run("Zombie ShootAnim");
        Assert.Contains("state 6 | clips zombie:shoot |", line);
        Assert.Contains("+ ShootParticles(Clone) (0, 3.4, 0)", line);
        Assert.Contains("state 0 | clips zombie:idle |", scene.Run("wait 1.1"));
    }

    [Fact]
    public void WalksOffLeftAndBackFromTheRight()
    {
        Assert.Contains("state 7 | clips zombie:walk |", scene.Run("Zombie Walk"));
        var sounds = new List<string>();
        // least records the leftmost x together with the yaw the zombie had there; most records
        // the rightmost x.
        float least = 0, yawThere = 0, most = 0;
        // The 1000-frame cap ends the loop even if the walk never leaves state 7.
        for (int frame = 0; frame < 1000 && State == 7; frame++)
        {
            Transform zombie = scene.zombie.transform;
            // A clip name is added only when it differs from the last one added, so the list holds
            // the order of changes, not one entry per frame.
            if (Sound.isPlaying && sounds.LastOrDefault() != Sound.clip.name)
                sounds.Add(Sound.clip.name);
            if (zombie.position.x < least)
                (least, yawThere) = (zombie.position.x, zombie.rotation.eulerAngles.y);
            most = Math.Max(most, zombie.position.x);
            scene.Wait(Scene.Frame);
        }
        Assert.Equal(0, State);
        Assert.Equal(new[] { "Muchanie1", "Muchanie2", "Muchanie1" }, sounds.Take(3));
        // The walk reaches about x = -8, faces yaw 265 to 271 there, reaches about x = 8, and then
        // ends near x = 0 with yaw 0 and no sound playing.
        Assert.InRange(least, -8.01f, -7.9f);
        Assert.InRange(yawThere, 265, 271);
        Assert.InRange(most, 7.9f, 8.01f);
        Assert.InRange(scene.zombie.transform.position.x, 0, 0.06f);
        Assert.Equal(0, scene.zombie.transform.rotation.eulerAngles.y);
        Assert.False(Sound.isPlaying);
    }

    [Fact]
    public void HitsWithABatOnAPress()
    {
        string line = scene.Run("Zombie Baseball");
        Assert.Contains("state 8 | clips zombie:baseballStart |", line);
        Assert.Contains("+ Bate(Clone)", line);
        Assert.Contains("clips zombie:baseballWait, Bate(Clone):baseballWait |", scene.Run("wait 1.1"));
        line = scene.Run("click 400 300");
        Assert.Contains("clips zombie:baseballHit, Bate(Clone):baseballHit |", line);
        // The hit particles and the crack sound come only about 0.5 s after the press, not on the
        // press itself.
        Assert.DoesNotContain("HitParticles", line);
        line = scene.Run("wait 0.5");
        Assert.Contains("Crack:crack", line);
        Assert.Contains("+ HitParticles(Clone) (0.5, 3.4, 0)", line);
        line = scene.Run("wait 1");
        Assert.Contains("state 0", line);
        Assert.Contains("- Bate(Clone)", line);
    }

    [Fact]
    public void SwipesTheHeadOnAClickOrFromAnyState()
    {
        // A click on the zombie starts the swipe without any button.
        Assert.Contains("state 9 | clips zombie:swipeStart |", scene.Run("click 400 312"));
        Assert.Contains("clips zombie:swipeNoHead |", scene.Run("wait 1"));
        Assert.Contains("clips zombie:swipeWalk, zombie:swipeMoveZombie |", scene.Run("wait 1"));
        Assert.Contains("state 0 | clips zombie:idle |", scene.Run("wait 1.1"));
        scene.Run("Zombie Walk");
        // SwipeHead is accepted during the walk, unlike the buttons checked in
        // ButtonsOutsideIdleAreIgnored.
        Assert.Contains("state 9 | clips zombie:swipeStart |", scene.Run("Zombie SwipeHead"));
    }

    [Fact]
    public void RagdollIsDraggedAndRestored()
    {
        // A click at this point puts the zombie in ragdoll: its collider object is inactive,
        // animation is off, and the ragdoll colliders and bodies take over with gravity.
        scene.Run("click 400 204");
        Assert.Equal(10, State);
        Assert.False(Find("ZombieCollider").active);
        Assert.False(scene.zombie.model.animation.enabled);
        Assert.All(scene.zombie.RagdollCols, c => Assert.True(c.enabled));
        Assert.All(scene.zombie.RagdollRBs, b => Assert.True(b.useGravity && !b.isKinematic));
        // A second into ragdoll, four panels sit 200 units left, right, above and below.
        Assert.Contains("panels (-200, 0, 0) (200, 0, 0) (0, 200, 0) (0, -200, 0)", scene.Run("wait 1"));
        // Pressing on the left arm grabs it; moving drags a dummy with it, and releasing drops the
        // dummy.
        Assert.Contains("on LeftArm", scene.Run("press 328 252"));
        Assert.Contains("dummy (1.67, 4.67, 2.9) on LeftArm", scene.Run("move 500 400"));
        Assert.DoesNotContain("dummy", scene.Run("release"));
        // The model is moved off centre so the test can see that leaving ragdoll puts its local
        // position back at zero.
        scene.zombie.model.localPosition = new Vector3(1, 0, 0);
        scene.Run("Zombie Ragdoll");
        Assert.Equal(0, State);
        Assert.Equal(Vector3.zero, scene.zombie.model.localPosition);
        Assert.True(Find("ZombieCollider").active && scene.zombie.model.animation.enabled);
        Assert.All(scene.zombie.RagdollCols, c => Assert.False(c.enabled));
        Assert.All(scene.zombie.RagdollRBs, b => Assert.True(!b.useGravity && b.isKinematic));
        Assert.DoesNotContain("panels", scene.Run("wait 1"));
    }

    [Fact]
    public void ChestGameIsWonOrLost()
    {
        // The same scene plays the game twice, winning and then losing, so it can be replayed.
        foreach (bool win in new[] { true, false })
        {
            string line = scene.Run("Zombie ChestGame");
            Assert.Contains("state 11 | clips zombie:chestIdle |", line);
            Assert.Contains("+ ChestGame(Clone) (0, 0, 0), 0 (-3, 0.5, -2), 1 (0, 0.5, -2), 2 (3, 0.5, -2)", line);
            Assert.StartsWith("PoyavlenieBluda", Sound.clip.name);
            // This click hits none of the chests, so the game stays in chestIdle.
            Assert.Contains("clips zombie:chestIdle |", scene.Run("click 100 150"));
            // WinChest is a string holding the winning chest's index.
            int winner = int.Parse(Find("ChestGame(Clone)").GetComponent<ChestController>().WinChest);
            // The losing pick is the next chest round the ring; for example, winner 2 gives pick
            // (2 + 1) % 3 = 0.
            int pick = win ? winner : (winner + 1) % 3;
            // Chests 0, 1 and 2 are clicked at x = 220, 400 and 580.
            line = scene.Run($"click {220 + 180 * pick} 150");
            Assert.Contains($"{pick}:{(win ? "chestOpenWin" : "chestOpenLoose")}", line);
            Assert.Contains($"{(pick + 1) % 3}:chestDisappear", line);
            Assert.Contains($"{(pick + 2) % 3}:chestDisappear", line);
            // Bats appear only on a loss, above the picked chest: x = 3 * pick - 3 gives -3, 0 or
            // 3, the chests' own x values.
            Assert.Equal(!win, line.Contains($"+ Bats(Clone) ({3 * pick - 3}, 1.5, -2)"));
            Assert.Contains(win ? "clips zombie:chestWin" : "clips zombie:chestLoose", scene.Run("wait 1.5"));
            line = scene.Run("wait 1.1");
            Assert.Contains("state 0 | clips zombie:idle |", line);
            Assert.Contains("- ChestGame(Clone), 0, 1, 2", line);
        }
    }

    [Fact]
    public void RecordsToAWavFile()
    {
        string line = scene.Run("RecButton OnClick");
        Assert.Contains("state 3 | clips zombie:listening |", line);
        Assert.Contains("Rec ticked", line);
        scene.Run("wait 2");
        line = scene.Run("RecButton OnClick");
        Assert.Contains("state 0", line);
        Assert.Contains("Rec not ticked", line);
        Assert.Equal(Application.persistentDataPath, Path.GetDirectoryName(scene.music.SoundFileName));
        byte[] wav = File.ReadAllBytes(scene.music.SoundFileName);
        // The 44-byte WAV header is read at its standard offsets: "RIFF" at 0, byte rate at 28 and
        // bits per sample at 34, so data bytes divided by byte rate gives about the 2 s recorded.
        Assert.Equal("RIFF", System.Text.Encoding.ASCII.GetString(wav, 0, 4));
        Assert.Equal(16, BitConverter.ToInt16(wav, 34));
        Assert.InRange((wav.Length - 44) / (float)BitConverter.ToInt32(wav, 28), 1.95f, 2.05f);
        // With the microphone refused, a record press still enters state 3, but within 0.1 s the
        // zombie is idle again with nothing recording.
        AudioRecorderAndroid.microphoneAllowed = false;
        try
        {
            Assert.Contains("state 3", scene.Run("RecButton OnClick"));
            line = scene.Run("wait 0.1");
            Assert.Contains("state 0 | clips zombie:idle |", line);
            Assert.Contains("Rec not ticked", line);
            Assert.Contains("StartRecord: no microphone", line);
            Assert.False(scene.music.IsRecording);
        }
        finally
        {
            // The flag is static, so it is reset in finally for the tests that follow.
            AudioRecorderAndroid.microphoneAllowed = true;
        }
    }

    [Fact]
    public void PlaysTheRecordingLowerUntilItEndsOrIsStopped()
    {
        Record(2);
        Assert.Contains("Stop shown", scene.Run("Zombie Play"));
        string line = scene.Run("wait 0.1");
        Assert.Contains("state 4 | clips zombie:talking |", line);
        // The recording plays back with a 0.85 factor shown next to its file name.
        Assert.Contains($"MusicController:{Path.GetFileNameWithoutExtension(scene.music.SoundFileName)} x0.85", line);
        // Talking lasts past 2.3 s and has ended by 2.5 s, which matches 2 s / 0.85 ≈ 2.35 s.
        Assert.Contains("state 4", scene.Run("wait 2.2"));
        line = scene.Run("wait 0.2");
        Assert.Contains("state 0", line);
        Assert.Contains("Play shown", line);
        scene.Run("Zombie Play");
        scene.Run("wait 1");
        Assert.Contains("Play shown", scene.Run("Zombie StopPlay"));
        // Stopping returns the zombie to idle at x 0 and yaw 0 with no sound playing.
        Assert.Contains("state 0 | clips zombie:idle | x 0.00 yaw 0.0 | sounds - |", scene.Run("wait 0.1"));
    }

    [Fact]
    public void DeletesTheRecording()
    {
        Record(1);
        string file = scene.music.SoundFileName;
        scene.Run("MusicController DeleteRecording");
        Assert.False(File.Exists(file));
        scene.Run("Zombie Play");
        string line = scene.Run("wait 0.1");
        // Playing after the file is deleted reports the failure, and the zombie stays idle.
        Assert.Contains("Fail after record", line);
        Assert.Contains("state 0", line);
    }

    [Fact]
    public void PlaysSounds()
    {
        Assert.Contains("sounds Zombie:PoyavlenieGroba1 |", scene.Run("Zombie Play PoyavlenieGroba"));
        scene.Run("Zombie PlayRandom PoyavlenieBluda");
        Assert.StartsWith("PoyavlenieBluda", Sound.clip.name);
        Assert.Contains("sounds Zombie:Muchanie1 |", scene.Run("Zombie PlayQueued Muchanie"));
        Assert.Contains("sounds - |", scene.Run("Zombie Stop"));
        // A looping entry with no clips queues without error and plays nothing, even after another
        // frame.
        scene.zombie.AudioControllerScript.GameSounds.Add(new GameSound { Name = "Silence", Loop = true });
        Assert.Contains("sounds - |", scene.Run("Zombie PlayQueued Silence"));
        Assert.Contains("sounds - |", scene.Run("wait 0.1"));
    }

    [Fact]
    public void AnimSwitcherPlaysClipsAndCallsTheZombie()
    {
        // Standard error is captured so that the final check fails if any command, the unknown
        // method included, writes an error.
        var console = Console.Error;
        var errors = new StringWriter();
        Console.SetError(errors);
        Assert.Contains("clips zombie:eat |", scene.Run("zombie PlayAnim eat"));
        Assert.Contains("clips zombie:walk |", scene.Run("zombie CrossfadeAnim walk"));
        // On layer 1, swipeMoveZombie keeps playing when walk is stopped by name.
        scene.zombie.model.animation["swipeMoveZombie"].layer = 1;
        scene.Run("zombie PlayAnim swipeMoveZombie");
        Assert.Contains("clips zombie:swipeMoveZombie |", scene.Run("zombie StopAnim walk"));
        scene.Run("zombie PlayAnim walk");
        // StopAnim with no clip name stops every clip.
        Assert.Contains("clips - |", scene.Run("zombie StopAnim"));
        Assert.Contains("+ ShootParticles(Clone)", scene.Run("zombie InvokeMethod Shoot"));
        scene.Run("zombie InvokeMethodWithParams PlayQueued:Muchanie");
        // The queued sound is invoked through the zombie by name with its parameter after the
        // colon.
        Assert.Contains("sounds Zombie:Muchanie2 |", scene.Run("wait 1.1"));
        scene.Run("zombie InvokeMethod NoSuchMethod");
        Console.SetError(console);
        Assert.Equal("", errors.ToString());
    }

    [Fact]
    public void ViewportFollowsItsAnchors()
    {
        Assert.Contains("viewport (0.65, 0.6, 0.3, 0.3) size 0.3", scene.Status());
        // Moving the TopLeft anchor changes both the viewport rect and its size.
        Find("TopLeft").transform.position = new Vector3(0, 8, 0);
        Assert.Contains("viewport (0.5, 0.6, 0.45, 0.4) size 0.4", scene.Run("wait 0.1"));
        // Once topLeft is null, moving BottomRight leaves the rect at its last value.
        Find("Viewport Camera").GetComponent<UIViewport>().topLeft = null;
        Find("BottomRight").transform.position = new Vector3(0, 0, 0);
        Assert.Contains("viewport (0.5, 0.6, 0.45, 0.4) size 0.4", scene.Run("wait 0.1"));
    }

    [Fact]
    public void EscapeQuits()
    {
        // One frame runs first, so the flag is seen unset before the key is pressed.
        scene.Run("wait 0.1");
        Assert.False(Application.quitRequested);
        scene.Run("key Escape");
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void ButtonsOutsideIdleAreIgnored()
    {
        scene.Run("Zombie Walk");
        // During the walk each of these buttons leaves the state at 7 and spawns nothing.
        foreach (var button in new[] { "Feed", "ShootAnim", "Sleep", "Baseball", "ChestGame" })
        {
            string line = scene.Run("Zombie " + button);
            Assert.Contains("state 7", line);
            Assert.DoesNotContain("+ ", line);
        }
    }

    [Fact]
    public void SoundQueuePlaysInOrderLoopsAndStops()
    {
        scene.Run("Zombie PlayQueued PoyavlenieBluda");
        // A queue plays its clips in order and then stops; Muchanie instead loops back to its
        // first clip until Stop.
        Assert.Contains("sounds Zombie:PoyavlenieBluda2 |", scene.Run("wait 1.6"));
        Assert.Contains("sounds - |", scene.Run("wait 1.1"));
        scene.Run("Zombie PlayQueued Muchanie");
        Assert.Contains("sounds Zombie:Muchanie2 |", scene.Run("wait 1.1"));
        Assert.Contains("sounds Zombie:Muchanie1 |", scene.Run("wait 2"));
        scene.Run("Zombie Stop");
        Assert.Contains("sounds - |", scene.Run("wait 1.1"));
    }

    [Fact]
    public void TapOnNothingChangesNothing()
    {
        // A tap that hits no collider changes neither the state nor the objects.
        string line = scene.Run("click 100 500");
        Assert.Contains("state 0 | clips zombie:idle |", line);
        Assert.DoesNotContain("+ ", line);
    }

    [Fact]
    public void RagdollWaitStartsOverWhileTouched()
    {
        // Ragdoll entered from the button; a touch held from 2 s to 4 s restarts its wait, so at 6
        // s it is still in ragdoll, and it is idle again between 2 and 3.1 s after the touch ends.
        scene.Run("Zombie Ragdoll");
        scene.Run("wait 2");
        scene.Run("touch 1");
        scene.Run("wait 2");
        scene.Run("touch 0");
        scene.Run("wait 2");
        Assert.Equal(10, State);
        scene.Run("wait 1.1");
        Assert.Equal(0, State);
    }

    [Fact]
    public void RecOutsideIdleUnticksAndRecordsNothing()
    {
        // Pressing record while walking leaves the state at 7, unticks the button and starts no
        // recording.
        scene.Run("Zombie Walk");
        string line = scene.Run("RecButton OnClick");
        Assert.Contains("state 7", line);
        Assert.Contains("Rec not ticked", line);
        Assert.False(scene.music.IsRecording);
    }

    [Fact]
    public void PlayWithNothingRecordedAndStopPlayOutsideTalking()
    {
        // With nothing recorded, Play logs the missing file but still shows Stop, and StopPlay
        // outside talking leaves Stop shown.
        string line = scene.Run("Zombie Play");
        Assert.Contains("attempted to play a file that doesn't yet exist", line);
        Assert.Contains("Stop shown", line);
        Assert.Contains("state 0 | clips zombie:idle | x 0.00 yaw 0.0 | sounds - | Stop shown", scene.Run("Zombie StopPlay"));
    }
}
