using System.Collections.Generic;
using UnityEngine;

/** 
 * @file RedGuysSpawner.cs
 * @brief 夠過生成RedGuy並朝向玩家
 *
 */

public class RedGuysSpawner : MonoBehaviour
{
	public GameObject RedGuyPrefab;
	public int RedGuysNumber;
	public int radius; //生成範圍大小
	public float speed;

	List<GameObject> redGuys; //裝RedGuy的陣列
	GameObject player;

	//初始化
	void Start()
	{
		player = GameObject.FindGameObjectWithTag("Player").gameObject; //player在哪
		redGuys = new List<GameObject>(); 
	}

	//非遊戲開始時，每幀更新
	void FixedUpdate()
	{
		// At most one RedGuy spawns per physics step. Counting is by the "redguy" tag, so the
		// prefab must carry that tag or spawning never stops.
		if (GameObject.FindGameObjectsWithTag("redguy").Length<RedGuysNumber)
		{
			GameObject RedGuy = Instantiate(RedGuyPrefab);
			// Random.Range with ints excludes the max, so r is -6..5. With radius 2, x spans
			// -11..11 and z spans -10..12 around the player.
			RedGuy.transform.position = new Vector3(Random.Range(-6, 6) * radius + 1, 0f, (Random.Range(-6, 6) + 1) * radius) + player.transform.position;
			redGuys.Add(RedGuy);
		}

		// Destroyed RedGuys compare equal to null: they leave the list before the others move.
		redGuys.RemoveAll(redGuy => redGuy == null);
		foreach(var redGuy in redGuys){
			if(redGuy != null){
				redGuy.transform.position =  Vector3.MoveTowards(redGuy.transform.position, player.transform.position, speed*Time.deltaTime); //移動範圍
				redGuy.transform.LookAt(player.transform.position);	
			}
		}
	}
}
