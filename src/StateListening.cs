/*
 * Listening state. It cross-fades the model to the listening clip and stays while
 * MusicController.Instance reports IsRecording, returning to idle as soon as it does not. It never
 * sets a tool, so leaving without Complete leaves nothing behind.
 */
using UnityEngine;

public class StateListening : BasicState
{
    //======================================================================================================================
    // PUBLIC METHODS
    //======================================================================================================================
    public StateListening(Zombie target, int id)
        : base(target, id)
    {
        Listening();
    }

    //----------------------------------------------------------------------------------------------------------------------
    public override int Update()
    {
        // If recording has already stopped when the state is created, the first Update goes
        // straight back to idle.
        if(!MusicController.Instance.IsRecording)
            return ST_IDLE;
        return id;
    }

    //======================================================================================================================
    // PRIVATE METHODS
    //======================================================================================================================
    private void Listening()
    {
        target.model.animation.CrossFade("listening");
    }
}
