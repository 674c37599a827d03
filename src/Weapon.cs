/*
 * While F is held, spawns a bullet at this weapon each time the held time passes fireTime, and
 * parents it here so the bullet can read this weapon's facing.
 */
using UnityEngine;

/** 
 * @file Weapon.cs
 * @brief 產生bullet prefeb
 *
 */
public class Weapon : MonoBehaviour
{
    public GameObject bullet;

    float fire;
    public float fireTime; //發射bullet的間隔時間

    void Start()
    {
    }

    // 非遊戲開始時，每幀更新
    void Update()
    {
        //按f發射
        if (Input.GetKey(KeyCode.F))
        {
            
            // The count keeps its value when F is released, so the next press continues from it.
            fire += Time.deltaTime;
            if (fire > fireTime)
            {
                var bulletx = Instantiate(this.bullet);
                bulletx.transform.position = transform.position;
                bulletx.transform.parent = transform;
                fire = 0;
            }
        }
    }
}
