/*
 * Circles otherShip at radius amount and relHeight above it, at angle time*speed radians, so one
 * lap takes 2π/speed seconds.
 */
using UnityEngine;

public class RotateAroundSpaceship : MonoBehaviour {

    public Transform otherShip;

    private float time = 0;

    private float curAmount = 0;

    public float amount = 5000;
    public float speed = 1;

    public float relHeight = 100;

    

    void Update()
    {
        time += Time.deltaTime;
        transform.position = new Vector3(otherShip.position.x + Mathf.Sin(time * speed) * amount, 
            otherShip.position.y + relHeight, 
            otherShip.position.z - Mathf.Cos(time * speed) * amount);
    }
}
