/*
 * Short fidget state that StateIdle moves to after its timer runs out. The constructor cross-fades
 * to one of two clips at random, and the inherited Update returns to idle once the model stops
 * playing.
 */
using UnityEngine;

public class StateAction : BasicState
{
    //======================================================================================================================
    // PUBLIC METHODS
    //======================================================================================================================
    public StateAction(Zombie target, int id)
        : base(target, id)
    {
        DoRandomAction();
    }

    //======================================================================================================================
    // PRIVATE METHODS
    //======================================================================================================================
    private void DoRandomAction()
    {
        // Random.value lies in 0 to 1, so each clip is picked about half the time.
        if (UnityEngine.Random.value > 0.5f)
            target.model.animation.CrossFade("dropEye");
        else
            target.model.animation.CrossFade("scratch");
    }
}
