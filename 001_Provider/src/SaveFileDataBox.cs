/*
 * Unity UI component that fills a header label and an info label with given text and shows its
 * restore button.
 */
using UnityEngine;
using UnityEngine.UI;

public class SaveFileDataBox : MonoBehaviour
{
    public Text header;
    public Text info;

    public Button restoreFileButton;

    public void Set(string headerText, string infoText)
    {
        header.text = headerText;
        info.text = infoText;
        restoreFileButton.gameObject.SetActive(true);
    }
   
}
