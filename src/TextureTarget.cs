using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TextureTarget : MonoBehaviour
{
	static Vector2 halfOne = new Vector2(0.5f, 0.5f);

	[SerializeField]
	Image Target;

	/// <summary>
	/// Builds a new sprite on each call covering the whole texture with a centred pivot.
	/// </summary>
	public void SetTexture(Texture2D texture)
	{
		Target.sprite = Sprite.Create(texture, new Rect(0.0f, 0.0f, texture.width, texture.height), halfOne);
	}
}
