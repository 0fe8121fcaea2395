/*
 * Forwards single-string calls to the Animation in Anim and to the CallingGO object, so each
 * action needs only one string argument.
 */
using UnityEngine;

public class AnimSwitcher : MonoBehaviour {

    public Animation Anim;
    public GameObject CallingGO;

    public void PlayAnim(string animName)
    {
        Anim.Play(animName);
    }

    public void CrossfadeAnim(string animName)
    {
        Anim.CrossFade(animName);
    }

    public void StopAnim(string animName)
    {
        // A null or empty name stops every clip on Anim instead of one.
        if (!string.IsNullOrEmpty(animName))
        {
            Anim.Stop(animName);
        }
        else
        {
            Anim.Stop();
        }
    }

    public void InvokeMethod(string methodName)
    {
        CallingGO.SendMessage(methodName, SendMessageOptions.DontRequireReceiver);
    }

    public void InvokeMethodWithParams(string methodAndArgument)
    {
        // Expects "Method:argument". The argument reaches the receiver as a string, and any text
        // after a second colon is dropped.
        string[] buttonInput = methodAndArgument.Split(new char[]{':'});
        CallingGO.SendMessage(buttonInput[0], buttonInput[1], SendMessageOptions.DontRequireReceiver);
    }

}
