/*
 * Chest-pick minigame state. The constructor plays the idle clip and a random sound, then spawns a
 * ChestGame prefab whose ChestController holds the winning name. While idle, a click whose ray
 * hits a collider compares that collider's name with the winner. The controller opens chests as a
 * win or loss, and the Zombie's ChestWin or ChestLoose is invoked 1.5 seconds later. Once the
 * model stops animating, the prefab is destroyed and the state returns to idle.
 */
using UnityEngine;

public class StateChest : BasicState
{
    /// <summary>
    /// There are only two phases, held in the inherited Phase field, and the constructor starts in
    /// PHASE_IDLE.
    /// </summary>
    private const int PHASE_OUT = 1;
    private const int PHASE_IDLE = 2;

    //======================================================================================================================
    // PUBLIC METHODS
    //======================================================================================================================
    public StateChest(Zombie target, int id)
        : base(target, id)
    {
        target.model.animation.CrossFade("chestIdle");
        Phase = PHASE_IDLE;
        target.PlayRandom("PoyavlenieBluda");
        tool = (GameObject)GameObject.Instantiate(Resources.Load("ChestGame"));
    }

    //----------------------------------------------------------------------------------------------------------------------
    public override int Update()
    {
        switch (Phase)
        {
            case PHASE_IDLE:
                if (Input.GetMouseButton(0))
                {
                    RaycastHit hit;
                    // The ray runs from the main camera through the cursor, up to 1000 units,
                    // filtered by layer mask 1024. The hit object's name must match a name in
                    // ChestController, "0" to "2", to count as the winner.
                    if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 1000, 1024))
                    {
                        // The ChestGame prefab must carry a ChestController; it is looked up again
                        // on each use.
                        if (tool.GetComponent<ChestController>().WinChest == hit.transform.name)
                        {
                            tool.GetComponent<ChestController>().Win();
                            target.Invoke("ChestWin", 1.5f);
                        }
                        else
                        {
                            tool.GetComponent<ChestController>().Loose(hit.transform.name);
                            target.Invoke("ChestLoose",1.5f);
                        }
                        // Set only after a hit, so a click that hits nothing keeps the state
                        // waiting.
                        Phase = PHASE_OUT;
                    }
                }
                break;
            case PHASE_OUT:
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
}
