// Stand-in for the UI library's SpringPosition: a small working replacement of what the scripts call.
using System;
using UnityEngine;

/// <summary>
/// While enabled, moves its object's local position a part of the way to target each frame; once there it
/// settles on target and disables itself.
/// </summary>
public class SpringPosition : MonoBehaviour
{
    public Vector3 target;

    void Update()
    {
        Vector3 left = target - transform.localPosition;
        if (left.magnitude < 0.5f)
        {
            transform.localPosition = target;
            enabled = false;
        }
        else
            transform.localPosition += left * Math.Min(1f, 10f * Time.deltaTime);
    }
}
