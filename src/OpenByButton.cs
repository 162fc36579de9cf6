/*
 * Toggles a MenuWindow on or off each time buttonCode is released and pauses or resumes the game
 * by switching Time.timeScale between 0 and 1. The assigned MenuObject is used first; otherwise a
 * MenuWindow on the same object is used.
 */
using System;
using UnityEngine;


[Serializable]
public class OpenByButton : MonoBehaviour
{
    public MenuWindow MenuObject;
    public KeyCode buttonCode = KeyCode.Escape;


    public virtual void Update()
    {
        if(Input.GetKeyUp(this.buttonCode))
        {
            if(MenuObject != null)
            {
                MenuObject.enabled = !MenuObject.enabled;
            }
            else
            {
                var currentMenuWindowScript = (MenuWindow)this.gameObject.GetComponent(typeof(MenuWindow));
                if(currentMenuWindowScript != null)
                {
                    currentMenuWindowScript.enabled = !currentMenuWindowScript.enabled;
                }
                else
                {
                    Debug.Log("Sorry but there no MenuWindow script attached to current object and no assigned to ", this.MenuObject);
                }
            }
            // The time scale flips even when no MenuWindow was found, and any nonzero scale
            // becomes 0.
            if(Time.timeScale == 0)
            {
                Time.timeScale = 1;
            }
            else
            {
                Time.timeScale = 0;
            }
        }
    }
    public virtual void Main()
    {
    }
}
