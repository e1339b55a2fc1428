// Stand-in for ZXing.Net's Unity build, which no registry serves: BarcodeWriter and BarcodeReader
// over Color32 pixels, thin classes over the real ZXing.Net package, which does the encoding and
// decoding.
using UnityEngine;
using ZXing.Common;
using ZXing.Rendering;

namespace ZXing
{
    public class BarcodeWriter : BarcodeWriter<Color32[]>
    {
        public BarcodeWriter() { Renderer = new Color32Renderer(); }

        /// <summary>
        /// Dark modules become black pixels and light ones white, row by row.
        /// </summary>
        class Color32Renderer : IBarcodeRenderer<Color32[]>
        {
            public Color32[] Render(BitMatrix matrix, BarcodeFormat format, string content) { return Render(matrix, format, content, null); }

            public Color32[] Render(BitMatrix matrix, BarcodeFormat format, string content, EncodingOptions options)
            {
                var pixels = new Color32[matrix.Width * matrix.Height];
                for (int y = 0; y < matrix.Height; y++)
                    for (int x = 0; x < matrix.Width; x++)
                    {
                        byte value = matrix[x, y] ? (byte)0 : (byte)255;
                        pixels[y * matrix.Width + x] = new Color32(value, value, value, 255);
                    }
                return pixels;
            }
        }
    }

    public class BarcodeReader : BarcodeReaderGeneric
    {
        public Result Decode(Color32[] rawColor32, int width, int height)
        {
            return Decode(Texture2D.ToBytes(rawColor32), width, height, RGBLuminanceSource.BitmapFormat.RGBA32);
        }
    }
}
