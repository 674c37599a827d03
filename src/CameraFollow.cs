/*
 * Keeps the camera at a fixed z distance from the player, found by its "Player" tag if unset,
 * while the camera's own x and y stay unchanged.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    public Transform PlayerFollow;
    public float CameraOffset;

	void Awake ()
    {
		
	}

    // Use this for initialization
    void Start()
    {
        if (PlayerFollow == null)
        {
            PlayerFollow = GameObject.FindGameObjectWithTag("Player").transform;
        }

        // Example: player z 10 and camera z 2 give offset 8, so a player at z 15 puts the camera
        // at z 7.
        CameraOffset = PlayerFollow.position.z -this.transform.position.z;

	}
	
	void LateUpdate ()
    {
         
        if (PlayerFollow != null)
        {
            this.transform.position = new Vector3(this.transform.position.x, this.transform.position.y, PlayerFollow.position.z - CameraOffset); //up and alway follow
        }

    }
}
