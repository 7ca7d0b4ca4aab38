/*
 * Asks the Boombox singleton, if present, to recheck whether music may play.
 */
using UnityEngine;

public class UpdateBoomboxMusic : MonoBehaviour
{
    public void Trigger()
    {
        if (Boombox.Instance != null)
        {
            Boombox.Instance.CheckMusicAllowed();
        }
    }
}
