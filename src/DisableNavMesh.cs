/*
 * Hides its own GameObject as soon as the scene starts.
 */
using UnityEngine;

public class DisableNavMesh : MonoBehaviour
{
	void Start ()
	{
		this.gameObject.SetActive(false);
	}
}
