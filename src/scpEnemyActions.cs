/*
 * Empty component whose only effect is to require a CharacterController.
 */
using UnityEngine;

[RequireComponent( (typeof(CharacterController)) )]
public class scpEnemyActions : MonoBehaviour 
{
}
