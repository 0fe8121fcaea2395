/*
 * Default state. It plays the idle clip and counts down seven seconds, then asks for ST_ACTION.
 * Before that, a left click on the Zombie can start a head swipe or a ragdoll, depending on the
 * name of the object the ray hits.
 */
using UnityEngine;

public class StateIdle : BasicState
{
    //======================================================================================================================
    // CONSTANTS
    //======================================================================================================================
    private const float TIME_BEFORE_ACTION = 7;

    //======================================================================================================================
    // VARIABLES
    //======================================================================================================================
    private float           beforeAction;

    //======================================================================================================================
    // PUBLIC METHODS
    //======================================================================================================================
    public StateIdle(Zombie target, int id)
        : base(target, id)
    {
        beforeAction = TIME_BEFORE_ACTION;
        Idle();
    }

    //----------------------------------------------------------------------------------------------------------------------
    public override int Update()
    {
        // This is checked before the decrement. At a steady 1/60 s per frame, the timer reaches
        // zero after about 420 frames, and ST_ACTION is returned on the next one.
        if (beforeAction <= 0)
        {
            return ST_ACTION;
        }

        beforeAction -= Time.deltaTime;

        // GetMouseButtonDown is true only on the press frame, so holding the button does not
        // retrigger.
        if(Input.GetMouseButtonDown(0))
        {
            RaycastHit hit;
            // The ray is limited to 1000 units and layer mask 256. The hit object's name picks the
            // reaction, and any other name keeps the state.
            if(Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 1000, 256))
            {
                if(hit.transform.name == "ToonyZombie Spine")
                {
                    target.SwipeHead();
                    return ST_SWIPEHEAD;
                }
                else if(hit.transform.name == "ZombieCollider")
                {
                    target.Ragdoll();
                    return ST_RAGDOLL;
                }
            }
        }

        return id;
    }

    //======================================================================================================================
    // PRIVATE METHODS
    //======================================================================================================================
    private void Idle()
    {
        target.model.animation.CrossFade("idle");
    }
}
