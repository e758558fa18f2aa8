/*
 * Drives the rigidbody from device tilt, measured against the reading taken at Start. Tilt on y
 * moves the body along X and tilt on x moves it along Z. The result is capped at length 1 and
 * scaled by speed, and vertical velocity is kept.
 */
using UnityEngine;

public class test : MonoBehaviour
{

	public float speed = 20;
	
	private float xatstart ;
	private float yatstart;
	private Vector3 Move;

	void Start ()
	{


	    xatstart = Input.acceleration.x;
	    yatstart = Input.acceleration.y;
	}
	

	void Update ()
	{
	    Vector3 velocity = Vector3.zero;

	    velocity.x = -(Input.acceleration.y - yatstart);
	    velocity.z = Input.acceleration.x - xatstart;
        if (velocity.sqrMagnitude > 1)
            velocity.Normalize();

	    Move = new Vector3(speed * velocity.x, transform.rigidbody.velocity.y, speed*velocity.z);
        transform.rigidbody.velocity = Move;
	}
}
