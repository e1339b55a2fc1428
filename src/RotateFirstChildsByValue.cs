/*
 * Each SetZ call sets the world Z angle of the grid's direct children and toggles the grid's left
 * padding: 128 on the first call, 0 on the next.
 */
using UnityEngine;
using UnityEngine.UI;

public class RotateFirstChildsByValue : MonoBehaviour
{
	[SerializeField]
	GridLayoutGroup Parent;

	private RectTransform rectTransform;

	void Start()
	{
		rectTransform = Parent.GetComponent<RectTransform>();
	}

	bool padded = false;
	public void SetZ(float z)
	{
		Parent.padding.left = padded ? 0 : 128;
		RectTransform[] rectTransforms = rectTransform.GetComponentsInChildren<RectTransform>(true);
		for (int i = 0; i < rectTransforms.Length; i++)
		{
			RectTransform rt = rectTransforms[i];
			// The search also returns the grid itself and deeper descendants, which are skipped.
			if (rt != rectTransform && rt.parent == rectTransform)
				rt.eulerAngles = new Vector3(rt.eulerAngles.x, rt.eulerAngles.y, z);
		}
		padded = !padded;
	}
}
