// Stand-in for the UI library's checkbox: a small working replacement of what the scripts and the host call.
using UnityEngine;

/// <summary>
/// A click toggles the box; each change is sent, with the new value, as functionName to eventReceiver.
/// </summary>
public class UICheckbox : MonoBehaviour
{
    public GameObject eventReceiver;
    public string functionName;

    bool mChecked;

    public bool isChecked
    {
        get { return mChecked; }
        set
        {
            if (mChecked == value)
                return;
            mChecked = value;
            if (eventReceiver != null)
                eventReceiver.SendMessage(functionName, value, SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnClick()
    {
        isChecked = !isChecked;
    }
}
