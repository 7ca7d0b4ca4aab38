/*
 * Tints a layered character figure: the first kit colour on both shirt halves, the second on pants
 * and arms, plus skin and hair.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_CharacterDesign : MonoBehaviour
{
    public Image hair;
    public Image skin;
    public Image shirtTop;
    public Image shirtBottom;
    public Image pantsAndArms;

    public void Set(Color kit1, Color kit2, Color skin, Color hair)
    {
        this.skin.color = skin;
        this.shirtTop.color = kit1;
        this.shirtBottom.color = kit1;
        this.pantsAndArms.color = kit2;
        this.hair.color = hair;
    }

}
