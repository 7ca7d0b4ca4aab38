using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Reads the local user name once, at Start.
/// </summary>
public class GetPlayerName : MonoBehaviour {

    // Use this for initialization
    void Start()
    {
        GetComponent<Text>().text = Social.localUser.userName;
    }

}
