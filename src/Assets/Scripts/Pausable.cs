/*
 * Base component that stores a paused flag; subclasses can override Pause.
 */
using UnityEngine;

public class Pausable : MonoBehaviour
{
    protected bool paused = false;

    public virtual void Pause(bool pause)
    {
        this.paused = pause;
    }
}
