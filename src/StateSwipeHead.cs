/*
 * Head-swipe sequence. The constructor assigns animation layers to the swipe clips and cross-fades
 * to the start clip. Update then chains the no-head clip, then the walk and move clips together,
 * advancing each time the model has no clip playing. Finally it cross-fades to idle and returns
 * ST_IDLE.
 */
using UnityEngine;

public class StateSwipeHead : BasicState
{
    private const int PHASE_IN = 0;
    private const int PHASE_OUT = 1;
    /// <summary>
    /// Phases run PHASE_IN, then PHASE_NOHEAD, then PHASE_OUT, stored in the inherited Phase field.
    /// </summary>
    private const int PHASE_NOHEAD = 2;


    //======================================================================================================================
    // PUBLIC METHODS
    //======================================================================================================================
    public StateSwipeHead(Zombie target, int id) : base(target, id)
    {
        // Each named clip must exist on the model's Animation for the indexer to return a state.
        // Clips on different layers can play at the same time.
        target.model.animation["swipeNoHead"].layer = 1;
        target.model.animation["swipeWalk"].layer = 0;
        target.model.animation["swipeEnd"].layer = 0;
        target.model.animation["swipeMoveZombie"].layer = 1;
        target.model.animation["swipeRollHead"].layer = 2;
        SwipeHeadStart();
    }

    //----------------------------------------------------------------------------------------------------------------------
    public override int Update()
    {


        switch (Phase)
        {
            case PHASE_IN:
                if (target.model.animation.isPlaying == false)
                {
                    target.model.animation.CrossFade("swipeNoHead");
                    Phase = PHASE_NOHEAD;
                }
                break;
            case PHASE_NOHEAD:
                if (target.model.animation.isPlaying == false)
                {
                    target.model.animation.CrossFade("swipeWalk");
                    // CrossFade's default mode stops only clips on the same layer, so swipeWalk on
                    // layer 0 keeps playing under swipeMoveZombie on layer 1.
                    target.model.animation.CrossFade("swipeMoveZombie");
                    Phase = PHASE_OUT;
                }
                break;
            case PHASE_OUT:
                // isPlaying covers all layers, so this waits for the longer of the two clips.
                if (target.model.animation.isPlaying == false)
                {
                    Complete();
                    target.model.animation.CrossFade("idle");
                    return ST_IDLE;
                }
                break;
        }
        return id;
    }

    //======================================================================================================================
    // PRIVATE METHODS
    //======================================================================================================================
    private void SwipeHeadStart()
    {
        target.model.animation.CrossFade("swipeStart");
        Phase = PHASE_IN;
    }
}
