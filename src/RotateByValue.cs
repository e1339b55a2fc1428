/*
 * Sets this object's world Z rotation, keeping its current X and Y angles.
 */
using UnityEngine;

public class RotateByValue : MonoBehaviour
{
	public void SetZ(float z)
	{
		transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, z);
	}

}
