/*
 * Shooting state. It plays the shoot clip and sends "Shoot" to the Zombie's GameObject, leaving
 * the inherited Update to return to idle when the model's animation stops.
 */
using UnityEngine;

public class StateShoot : BasicState
{
    //======================================================================================================================
    // PUBLIC METHODS
    //======================================================================================================================
    public StateShoot(Zombie target, int id)
        : base(target, id)
    {
        Shot();
    }

    //======================================================================================================================
    // PRIVATE METHODS
    //======================================================================================================================
    private void Shot()
    {
        target.model.animation.CrossFade("shoot");
        // With no options given, SendMessage requires a receiver, so Unity logs an error if no
        // component on the Zombie defines Shoot.
        target.SendMessage("Shoot");
    }
}
