using UnityEngine;

public class TriggerScript : MonoBehaviour {

    public MonoBehaviour script;

    /// <summary>
    /// Calls a method named "Trigger" on the target by name with no delay, so the target must
    /// declare one.
    /// </summary>
    public void Trigger()
    {
        script.Invoke("Trigger", 0);
    }
}
