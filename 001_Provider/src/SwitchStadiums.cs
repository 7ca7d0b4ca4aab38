/*
 * Enables one randomly chosen stadium object at start and disables all the others.
 */
using UnityEngine;

public class SwitchStadiums : MonoBehaviour
{
    public GameObject[] stadiums;

    void Start()
    {
        int chosenIndex = Random.Range(0, stadiums.Length);
        for (int i = 0; i < stadiums.Length; i++)
        {
            stadiums[i].SetActive(i == chosenIndex);
        }
    }
}
