/*
 * Eating state. The constructor plays the eat clip and attaches a Food prefab to the Zombie as its
 * tool. The inherited Update destroys that prefab and returns to idle once the model's animation
 * stops.
 */
using UnityEngine;

public class StateFood : BasicState
{
    //======================================================================================================================
    // PUBLIC METHODS
    //======================================================================================================================
    public StateFood(Zombie target, int id)
        : base(target, id)
    {
        Eat();
    }

    //======================================================================================================================
    // PRIVATE METHODS
    //======================================================================================================================
    private void Eat()
    {
        target.model.animation.CrossFade("eat");
        Object food = Resources.Load("Food");
        tool = (GameObject)Object.Instantiate(food);
        // Parenting comes first, then unit local scale and zero local position, so the food sits
        // at the Zombie's origin and follows it.
        tool.transform.parent = target.transform;
        tool.transform.localScale = Vector3.one;
        tool.transform.localPosition = Vector3.zero;
    }
}
