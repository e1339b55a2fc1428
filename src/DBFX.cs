/*
 * Holds one static Transform reference that any code can read or assign.
 */
using UnityEngine;

public static class DBFX
{
	public static Transform CollisionTarget;
}
