using UnityEngine;

public class StateRagdoll : BasicState
{
    float timeToDeactivate = 3f;

    public StateRagdoll(Zombie target, int id) : base(target, id)
    {
    }

    /// <summary>
    /// Returns ST_IDLE to leave the ragdoll state and returns its own id to stay in it.
    /// </summary>
    public override int Update()
    {
        if (Input.touchCount == 0)
        {
            timeToDeactivate -= Time.deltaTime;
            if (timeToDeactivate <= 0)
            {
                target.Ragdoll();
                return ST_IDLE;
            }
        }
        else
        {
            // Any touch restarts the full three-second countdown.
            timeToDeactivate = 3;
        }
        return id;
    }
}
