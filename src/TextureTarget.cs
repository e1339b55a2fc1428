using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TextureTarget : MonoBehaviour
{
	static Vector2 halfOne = new Vector2(0.5f, 0.5f);

	[SerializeField]
	Image Target;

	Sprite _sprite;

	/// <summary>
	/// Builds a new sprite on each call covering the whole texture with a centred pivot, and
	/// destroys the one the previous call built.
	/// </summary>
	public void SetTexture(Texture2D texture)
	{
		if (_sprite) Destroy(_sprite);
		Target.sprite = _sprite = Sprite.Create(texture, new Rect(0.0f, 0.0f, texture.width, texture.height), halfOne);
	}
}
