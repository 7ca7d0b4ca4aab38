using UnityEngine;

// A simple class that sets a gameobject active or inactive

public class EnableGameObject : MonoBehaviour {

	public GameObject target;
    public bool onLoad;
    public bool value = true;

    /// <summary>
    /// Runs in Awake so the target is set before other objects' Start.
    /// </summary>
    void Awake()
    {
        if (onLoad)
        {
            Trigger();
        }
    }
	public void Trigger(){
		target.SetActive(value);
	}


}
