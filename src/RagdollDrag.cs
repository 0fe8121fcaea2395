/*
 * An empty MonoBehaviour whose Start and Update do nothing.
 */
using UnityEngine;
public class RagdollDrag : MonoBehaviour
{
    private void Start()
    {
    }

    private void Update()
    {
    }
}
