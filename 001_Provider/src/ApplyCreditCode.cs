/*
 * Redeems a typed code for credits, using a code list loaded from a bundled text file unless data
 * was already downloaded. Any nonzero credit value is added, saved and shown; zero shows the
 * invalid-code message.
 */
using UnityEngine;
using UnityEngine.UI;

public class ApplyCreditCode : MonoBehaviour {

    public GameObject invalidCode;

    public Text rewardAmount;
    public GameObject rewardCompleteGameObject;
    public TextAsset codesFile;

    void Awake()
    {
        if (!UnlockCodeManager.hasDownloadedData)
            UnlockCodeManager.LoadCodesFromFile(codesFile);
    }

    public void Trigger(InputField textBox)
    {
        int credits =  UnlockCodeManager.UnlockCode(textBox.text);

        if (credits != 0)
        {
            RewardComplete( credits);
        }
        else
        {
            invalidCode.SetActive(true);
        }

        // The box is cleared after every attempt, valid or not.
        textBox.text = string.Empty;
    }

    void RewardComplete(int amount)
    {
        PlayerData.credits += amount;
        SaveLoad.Save();
        rewardCompleteGameObject.SetActive(true);
        rewardAmount.text = amount + " CR";
    }
}
