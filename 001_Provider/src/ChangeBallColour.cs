/*
 * Swaps the ball's shared material for one chosen from a fixed list.
 */
using UnityEngine;

public class ChangeBallColour : MonoBehaviour
{

    public MeshRenderer mesh;
    public Material[] ballColours;


    public void Change(int colorIndex = 0)
    {
        mesh.sharedMaterial = ballColours[colorIndex];
	}
}
