/*
 * Slides a menu panel toward one of several preset local positions and highlights the matching
 * button, jumping to the finals slot when the saved tournament is in knockout stages.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuCarousel : MonoBehaviour {

    public Vector3[] positions;
    public Image[] buttons;
    public Color[] buttonColors;
    public int currentPosition;

    public int finalsPosition = 2;

    public float speed = 10f;

    void OnEnable()
    {
        if (TournamentData.saveData.tournament.inKnockoutStages)
        {
            currentPosition = finalsPosition;
        }

        SlideCarousel(currentPosition);
    }

	public void SlideCarousel(int newPos)
    {
        currentPosition = newPos;

        for (int i = 0; i < buttons.Length; i ++)
        {
            if (i == newPos)
            {
                // buttonColors[1] is the highlight colour and buttonColors[0] the normal one;
                // newPos also indexes positions, so that array must cover it too.
                buttons[i].color = buttonColors[1];
            }
            else
            {
                buttons[i].color = buttonColors[0];
            }
        }

    }

    void Update()
    {
        // At speed 10 this covers a fixed 0.2 of the remaining distance each frame, so the easing
        // depends on frame rate.
        transform.localPosition = Vector3.Lerp(transform.localPosition, positions[currentPosition], speed * 0.02f);
    }
}
