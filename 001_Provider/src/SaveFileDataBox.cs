using UnityEngine;
using UnityEngine.UI;

public class SaveFileDataBox : MonoBehaviour
{
    public Text header;
    public Text info;

    public Button restoreFileButton;

    public void Set(string _header, string infoText)
    {
        header.text = _header;
        info.text = infoText;
        restoreFileButton.gameObject.SetActive(true);
    }
   
}
