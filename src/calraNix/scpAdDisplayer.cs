/*
 * Empty MonoBehaviour component that declares no fields or methods.
 */
using UnityEngine;

namespace calraNix
{
	public class scpAdDisplayer : MonoBehaviour
	{
	}
}
