/*
 * Moves this object forward or back with the vertical axis and turns it with the horizontal axis,
 * scaled per second.
 */
using UnityEngine;

public class Player : MonoBehaviour
{
	public float speed;
	public float rotateSpeed;

	void Update()
	{
		transform.position += transform.forward * Input.GetAxis("Vertical") * speed * Time.deltaTime;

		transform.Rotate(0, Input.GetAxis("Horizontal") * rotateSpeed * Time.deltaTime, 0);
	}
}
