/*
 * Walk-across state. It starts the queued Muchanie sound set and the walk clip, then each Update
 * moves the Zombie 0.05 units along local x. It walks left to about -8 while turning, jumps to x =
 * 8, walks left again to about 0, then turns back until its yaw leaves the 200 to 360 range.
 * Finally it calls the Zombie's Stop, resets rotation and returns to idle.
 */
using UnityEngine;

public class StateWalk : BasicState
{
    private const int PHASE_IN = 0;
    private const int PHASE_OUT = 1;
    private const int PHASE_FINAL = 2;

    private int mPhase;

    //======================================================================================================================
    // PUBLIC METHODS
    //======================================================================================================================
    public StateWalk(Zombie target, int id)
        : base(target, id)
    {
        mPhase = PHASE_IN;
        target.PlayQueued("Muchanie");
        Walk();
    }

    //----------------------------------------------------------------------------------------------------------------------
    public override int Update()
    {
        Vector3 position = target.transform.localPosition;
        Quaternion rotation = target.transform.localRotation;

        switch (mPhase)
        {
            case PHASE_IN:
                // It moves only while the next step stays above -8. For example, starting from x =
                // 0 it takes about 159 steps and stops near -7.95 before the wrap.
                if(position.x - 0.05f > -8)
                {
                    // It turns by -0.05 per step only while yaw is above 270 or exactly 0, so from
                    // zero it turns until yaw reaches about 270.
                    if (rotation.eulerAngles.y > 270f || rotation.eulerAngles.y == 0f)
                    {
                        target.transform.RotateAroundLocal(Vector3.up, -0.05f);
                    }
                    position.x -= 0.05f;       
                    target.transform.localPosition = position;
                }
                else
                {    
                    mPhase = PHASE_OUT;
                    // The Zombie is placed at x = 8 in one step, with no movement in between.
                    position.x = 8;
                    target.transform.localPosition = position;
                }
                break;
            case PHASE_OUT:
                // This leg ends once the next step would not stay above 0, leaving x near 0.05.
                if (position.x - 0.05f > 0f)
                {
                    position.x -= 0.05f;        
                    target.transform.localPosition = position;
                }
                else
                {    
                    mPhase = PHASE_FINAL;
                }
                break;
            case PHASE_FINAL:
                // It turns back while yaw is between 200 and 360. From about 270 it passes 360,
                // eulerAngles wraps to a small value, and the turning ends.
                if (rotation.eulerAngles.y < 360f && rotation.eulerAngles.y > 200f)
                {
                    target.transform.RotateAroundLocal(Vector3.up, 0.05f);
                }
                else
                {
                    target.Stop();
                    // Identity clears whatever yaw the last step left over.
                    target.transform.localRotation = Quaternion.identity;
                    return ST_IDLE;
                }
                break;
        }
        return id;
    }
    //======================================================================================================================
    // PRIVATE METHODS
    //======================================================================================================================
    private void Walk()
    {
        target.model.animation.CrossFade("walk");
    }
}
