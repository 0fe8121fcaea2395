/*
 * Coffin sleep state in three phases. The constructor plays the start clip and a random sound and
 * attaches a Coffin prefab. When the start clip ends, model and coffin switch to an idle clip
 * until the player clicks or touches. Both then play the end clip and four ground-hit effects are
 * spawned. Once the model stops animating, the coffin is removed and the state returns to idle.
 */
using UnityEngine;

public class StateSleep : BasicState
{
    private const int PHASE_IN = 0;
    private const int PHASE_OUT = 1;
    private const int PHASE_IDLE = 2;


    /// <summary>
    /// This is its own phase field, ordered PHASE_IN, then PHASE_IDLE, then PHASE_OUT, not by the
    /// constants' numbers.
    /// </summary>
    private int mPhase;
    private GameObject effect;

    //======================================================================================================================
    // PUBLIC METHODS
    //======================================================================================================================
    public StateSleep(Zombie target, int id) : base(target, id)
    {
        mPhase = PHASE_IN;
        SleepStart();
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
                    SleepIdle();
                }
                break;
            case PHASE_IDLE :
                // GetMouseButton reports a held button, so any held button or touch wakes the
                // Zombie.
                if (Input.GetMouseButton(0) || Input.touchCount > 0)
                {
                    mPhase = PHASE_OUT;
                    SleepEnd();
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

    //----------------------------------------------------------------------------------------------------------------------
    public override void Complete()
    {
        // base.Complete destroys the coffin tool first. The check below also removes an effect
        // object whenever this field holds one.
        base.Complete();
        if (effect != null)
        {
            GameObject.Destroy(effect);
            effect = null;
        }
    }

    //======================================================================================================================
    // PRIVATE METHODS
    //======================================================================================================================
    private void SleepStart()
    {
        target.model.animation.CrossFade("sleepStart2");
        target.PlayRandom("PoyavlenieGroba");
        Object coffin = Resources.Load("Coffin");
        tool = (GameObject)Object.Instantiate(coffin);
        // The coffin is parented before its local scale and position are reset, so it sits at the
        // Zombie's origin and moves with it.
        tool.transform.parent = target.transform;
        tool.transform.localScale = Vector3.one;
        tool.transform.localPosition = Vector3.zero;
    }

    //----------------------------------------------------------------------------------------------------------------------
    private void SleepIdle()
    {
        target.model.animation.CrossFade("sleepIdle2");
        // The coffin prefab has its own Animation with matching clip names, so model and coffin
        // switch together.
        tool.animation.CrossFade("sleepIdle2");

    }

    //----------------------------------------------------------------------------------------------------------------------
    private void SleepEnd()
    {
        target.model.animation.CrossFade("sleepEnd2");
        tool.animation.CrossFade("sleepEnd2");

        Object effect = Resources.Load("GroundWoodHit");
        // The four effects sit at fixed world coordinates, x of plus or minus 3.5 and z of -3.9 or
        // -10, not relative to the Zombie and not parented to it.
        Object.Instantiate(effect, new Vector3(-3.5f, 0,-3.9f), Quaternion.identity);
        Object.Instantiate(effect, new Vector3(-3.5f, 0, -10), Quaternion.identity);
        Object.Instantiate(effect, new Vector3(3.5f, 0, -10), Quaternion.identity);
        Object.Instantiate(effect, new Vector3(3.5f, 0, -3.9f), Quaternion.identity);
    }
}
