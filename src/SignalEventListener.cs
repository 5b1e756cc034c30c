/*
 * Abstract base for objects driven by GenericSignalEvent: Activate starts a timed action, and
 * subclasses invoke NotifyComplete when it ends.
 */
using UnityEngine;

public abstract class SignalEventListener : MonoBehaviour
{
    public delegate void CompleteDelegate();
    
    /// <summary>
    /// A plain delegate field, not an event, so any holder can assign or invoke it.
    /// </summary>
    public CompleteDelegate NotifyComplete;

    protected abstract void Start();
    protected abstract void Update();

    public abstract void Activate(float duration);
}
