/*
 * Converts between text and QR code textures with ZXing: writing encodes text into a Color32 pixel
 * array and copies it into a new Texture2D, and reading decodes a texture's pixels back to text.
 * The one-argument overloads assume 256 by 256, and an empty string yields no texture.
 */
using UnityEngine;
using ZXing;
using ZXing.QrCode;

public static class QuickResponseCode
{
	const int STANDART_WIDTH = 256;
	const int STANDART_HEIGHT = 256;

	public const string OUTPUT = "QR-Code/Output";
	public const string OUTPUT_BUILDINGS = "QR-Code/Output/Buildings";

	static Color32[] Encode(string qrc, int width, int height)
	{
		BarcodeWriter writer = new BarcodeWriter { Format = BarcodeFormat.QR_CODE, Options = new QrCodeEncodingOptions { Height = height, Width = width } };
		return writer.Write(qrc);
	}

	public static Texture2D WriteQRCode(string qrc, int width, int height)
	{
		if (qrc.Length > 0)
		{
			Texture2D encoded = new Texture2D(width, height);
			Color32[] color32 = Encode(qrc, encoded.width, encoded.height);
			encoded.SetPixels32(color32);
			encoded.Apply();
			return encoded;
		}
		return null;
	}

	public static Texture2D WriteQRCode(string qrc)
	{
		return WriteQRCode(qrc, STANDART_WIDTH, STANDART_HEIGHT);
	}

	public static string ReadQRCode(Texture2D qrc, int width, int height)
	{
		try
		{
			BarcodeReader barcodeReader = new BarcodeReader();
			// When nothing is found, Decode returns null and reading Text throws, so the catch
			// turns a missing code into null.
			return barcodeReader.Decode(qrc.GetPixels32(), width, height).Text;
		}
		catch
		{
			return null;
		}
	}

	public static string ReadQRCode(Texture2D qrc)
	{
		return ReadQRCode(qrc, STANDART_WIDTH, STANDART_HEIGHT);
	}

	public static string ReadUnreadableQRCode(Texture2D qrc)
	{
		try
		{
			// Copies the raw data into a fresh texture of the same format and size and decodes at
			// its own dimensions; a failed decode still gives null, and an empty string comes back
			// only when the copy throws.
			Texture2D ready = new Texture2D(qrc.width, qrc.height, qrc.format, qrc.mipmapCount > 1);
			ready.LoadRawTextureData(qrc.GetRawTextureData());
			ready.Apply();
			return ReadQRCode(ready, ready.width, ready.height);
		}
		catch
		{
			return string.Empty;
		}
	}
}
