/*
 * Bat-swing state in three phases. The constructor attaches a Bate prefab to the Zombie and plays
 * the start clip. Once that ends, the model and bat play a wait clip until the player clicks or
 * touches. The hit clip then plays, and when the model's animation stops the bat is destroyed and
 * the state returns to idle.
 */
using UnityEngine;

public class StateBaseball : BasicState
{
    private const int PHASE_IN = 0;
    private const int PHASE_OUT = 1;
    private const int PHASE_IDLE = 2;

    /// <summary>
    /// Phase is kept here rather than in the inherited Phase field. Phases run PHASE_IN, then
    /// PHASE_IDLE, then PHASE_OUT, so the constants' numbers say nothing about order.
    /// </summary>
    private int mPhase;

    //======================================================================================================================
    // PUBLIC METHODS
    //======================================================================================================================
    public StateBaseball(Zombie target, int id) : base(target, id)
    {
        mPhase = PHASE_IN;
        BaseballStart();
    }

    //----------------------------------------------------------------------------------------------------------------------
    public override int Update()
    {
        switch (mPhase)
        {
            case PHASE_IN :
                if (target.model.animation.isPlaying == false)
                {
                    mPhase = PHASE_IDLE;
                    BaseballWait();
                }
                break;
            case PHASE_IDLE :
                // GetMouseButton reports a held button, not only the press frame, so a held button
                // or any touch starts the hit.
                if (Input.GetMouseButton(0) || Input.touchCount > 0)
                {
                    mPhase = PHASE_OUT;
                    BaseballHit();
                }
                break;
            case PHASE_OUT:
                if (target.model.animation.isPlaying == false)
                {
                    Complete();
                    return ST_IDLE;
                }
                break;
        }
        return id;
    }

    //======================================================================================================================
    // PRIVATE METHODS
    //======================================================================================================================
    private void BaseballStart()
    {
        target.model.animation.CrossFade("baseballStart");
        // The bat is parented before its local scale and position are reset, so it sits at the
        // Zombie's origin at unit scale and moves with it.
        Object bate = Resources.Load("Bate");
        tool = (GameObject)Object.Instantiate(bate);
        tool.transform.parent = target.transform;
        tool.transform.localScale = Vector3.one;
        tool.transform.localPosition = Vector3.zero;
    }

    //----------------------------------------------------------------------------------------------------------------------
    private void BaseballWait()
    {
        target.model.animation.CrossFade("baseballWait");
        // The bat has its own Animation with clips of the same names, so model and bat are started
        // together.
        tool.animation.CrossFade("baseballWait");

    }

    //----------------------------------------------------------------------------------------------------------------------
    private void BaseballHit()
    {
        target.model.animation.CrossFade("baseballHit");
        tool.animation.CrossFade("baseballHit");
        // Calls the Zombie's BaseballHit by name after 0.5 seconds. That call is scheduled on the
        // Zombie and runs whatever state is current by then.
        target.Invoke("BaseballHit", 0.5f);
    }
}
