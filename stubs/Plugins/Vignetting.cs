// Stands in for the vignetting image effect: holds its settings (no renderer here).
using UnityEngine;

public class Vignetting : MonoBehaviour
{
    public float chromaticAberration;
}
