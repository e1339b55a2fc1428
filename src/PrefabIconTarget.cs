/*
 * Component exposing a single public Image reference for assignment elsewhere.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PrefabIconTarget : MonoBehaviour
{
	public Image IconTarget;
}
