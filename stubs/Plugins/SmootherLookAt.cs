// Stands in for the smooth look-at camera script: callers only switch it on and off.
using UnityEngine;

public class SmootherLookAt : MonoBehaviour
{
}
