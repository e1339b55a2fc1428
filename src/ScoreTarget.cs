using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Links an object to the ScoreSource it feeds.
/// </summary>
public class ScoreTarget : MonoBehaviour
{
	public ScoreSource ScoreSource;
}
