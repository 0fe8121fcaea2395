/*
 * Talking state. It plays the talking clip and stays until MusicController.Instance.Source stops
 * playing. It then shows the Zombie's PlayButton, hides its StopButton and returns to idle.
 */
using UnityEngine;

public class StateTalking : BasicState
{
    //======================================================================================================================
    // PUBLIC METHODS
    //======================================================================================================================
    public StateTalking(Zombie target, int id)
        : base(target, id)
    {
        Talking();
    }

    //----------------------------------------------------------------------------------------------------------------------
    public override int Update()
    {
        if (!MusicController.Instance.Source.isPlaying)
        {
            // SetActiveRecursively changes each object and all its children. Swapping the buttons
            // here ties the swap to playback ending, however it ended.
            target.PlayButton.SetActiveRecursively(true);
            target.StopButton.SetActiveRecursively(false);
            return ST_IDLE;
        }
        return id;
    }

    //======================================================================================================================
    // PRIVATE METHODS
    //======================================================================================================================
    private void Talking()
    {
        target.model.animation.CrossFade("talking");
    }
}
