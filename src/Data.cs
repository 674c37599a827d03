/*
 * Serializable pair of a tag string and an icon sprite.
 */
using UnityEngine;

[System.Serializable]
public class Data 
{
	public string Tag;
	public Sprite IconSprite;
}
