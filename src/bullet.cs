using UnityEngine;

/** 
 * @file bullet.cs
 * @brief 從老家的precast中實體化，並碰到red guy移除兩個game object
 *
 */

public class bullet : MonoBehaviour
{
	public float spped; //bullet速度

	Vector3 dir; //從哪往哪射
	float autodest; //自動銷毀時間計算


	//初始化
	void Start ()
	{
		// The direction is read once from the weapon, then the bullet leaves it, so later moves and
		// turns of the weapon don't carry or steer this bullet.
		dir = transform.parent.transform.forward;
		transform.parent = null;
	}
	
	//非遊戲開始時，每幀更新
	void FixedUpdate ()
	{
		transform.position += dir*Time.deltaTime*spped;
		autodest += Time.deltaTime;
		// Removes itself after 2 seconds even without a hit.
		if (autodest>2)
		{
			Destroy(this.gameObject);
		}
	}

	//碰撞到redguy時，銷毀兩遊戲物品
	void OnCollisionEnter(Collision col)
	{
		// Unity only raises this when both objects have colliders and at least one has a
		// Rigidbody.
		if (col.gameObject.tag=="redguy")
		{
			Destroy(col.gameObject);
			Destroy(this.gameObject);
		}
	}
}
