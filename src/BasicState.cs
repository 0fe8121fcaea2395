/*
 * Base class for the Zombie's behaviour states, each identified by an integer id from the ST_
 * constants. CreateState maps an id to a subclass, whose constructor usually starts an animation
 * and sometimes spawns a tool object. Update returns either the state's own id to stay or another
 * id to move to. Complete removes the spawned tool, and subclasses call it before returning to
 * idle.
 */
using UnityEngine;

public class BasicState
{
    /// <summary>
    /// CreateState has no case for ST_NONE, so that id gives null.
    /// </summary>
    public const int	ST_NONE = -1;
    /// <summary>
    /// Ids 0 to 11 each map to one subclass in CreateState, so a new state needs both a constant
    /// here and a case there.
    /// </summary>
    public const int	ST_IDLE = 0;			
    public const int	ST_SLEEP = 1;
	public const int	ST_ACTION = 2;
	public const int	ST_LISTENING = 3;
	public const int	ST_TALKING = 4;
    public const int    ST_FOOD = 5;
    public const int    ST_SHOOT = 6;
    public const int    ST_WALK = 7;
    public const int    ST_BASEBALL = 8;
    public const int    ST_SWIPEHEAD = 9;
    public const int    ST_RAGDOLL = 10;
    public const int    ST_CHEST = 11;

    //======================================================================================================================
    // VARIABLES
    //======================================================================================================================
    protected int mId;
    /// <summary>
    /// The Zombie this state drives; its model's Animation is what the default Update watches.
    /// </summary>
    protected Zombie mTarget;

    /// <summary>
    /// Object a state instantiates for its duration, such as the Bate, Coffin, Food or ChestGame
    /// prefab. It is owned by the state and destroyed in Complete.
    /// </summary>
    protected GameObject	tool;

    /// <summary>
    /// Public phase value used by subclasses that keep no mPhase field of their own, such as
    /// StateChest and StateSwipeHead.
    /// </summary>
    public int		Phase;

    //======================================================================================================================
    // PROPERTIES
    //======================================================================================================================
    public int id
    {
        get { return mId; }
    }

    //----------------------------------------------------------------------------------------------------------------------
    public Zombie target
    {
        get { return mTarget; }
    }

    //======================================================================================================================
    // PUBLIC METHODS
    //======================================================================================================================
    public BasicState(Zombie target, int id)
    {
        mId = id;
        mTarget = target;
    }

    //----------------------------------------------------------------------------------------------------------------------
    public virtual int Update()
    {
        // Default rule: stay while any clip on the model plays, then clean up and go idle.
        // StateAction, StateFood and StateShoot do not override Update, so they rely on this for
        // their one-shot clips.
        if (target.model.animation.isPlaying == false)
		{
			Complete();
            return ST_IDLE;					        
		}
        return id;
    }

    //----------------------------------------------------------------------------------------------------------------------
    public virtual void Complete()
    {
        // The null check makes Complete harmless when no tool was made. Resetting the field keeps
        // a second call from destroying again.
        if (tool != null)
        {
            GameObject.Destroy(tool);
            tool = null;
        }
    }

    //======================================================================================================================
    // STATIC METHODS
    //======================================================================================================================
    public static BasicState CreateState(Zombie target, int id)
    {
        // Every listed id builds a fresh instance, so the constructor's animation and spawning run
        // again each time a state is entered.
        switch (id)
        {
            case ST_IDLE			: return new StateIdle			(target, id);
            case ST_SLEEP			: return new StateSleep			(target, id);
		    case ST_FOOD	        : return new StateFood		    (target, id);
		    case ST_ACTION		    : return new StateAction		(target, id);
            case ST_SHOOT           : return new StateShoot         (target, id);
		    case ST_TALKING			: return new StateTalking		(target, id);
		    case ST_LISTENING	    : return new StateListening	    (target, id);
            case ST_WALK            : return new StateWalk          (target, id);
            case ST_BASEBALL        : return new StateBaseball      (target, id);
            case ST_SWIPEHEAD       : return new StateSwipeHead     (target, id);
            case ST_RAGDOLL         : return new StateRagdoll       (target, id);
            case ST_CHEST         : return new StateChest       (target, id);
		    default					: return null;
		}
    }
}
