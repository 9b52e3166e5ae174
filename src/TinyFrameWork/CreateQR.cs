using System.Collections.Generic;
using UnityEngine;
using ZXing;
using ZXing.Common;
using ZXing.QrCode;

namespace TinyFrameWork
{
    /// <summary>Draws QR codes into textures (the binding screen shows the code the dog scans).</summary>
    public class CreateQR
    {
        public static readonly CreateQR instance = new CreateQR();

        /// <summary>The side of the drawn texture in pixels.</summary>
        const int Size = 256;

        /// <summary>
        /// Draws the QR code of the text (UTF-8, a margin of one module) black on white into a new
        /// texture and shows it on tex. Row 0 of a texture is its bottom, so the code's top row
        /// goes to the texture's last row.
        /// </summary>
        public void CreatQr(string str, UITexture tex)
        {
            Dictionary<EncodeHintType, object> hints = new Dictionary<EncodeHintType, object>
            {
                { EncodeHintType.CHARACTER_SET, "UTF-8" },
                { EncodeHintType.MARGIN, 1 },
            };
            BitMatrix matrix = new QRCodeWriter().encode(str ?? "", BarcodeFormat.QR_CODE, Size, Size, hints);
            int width = matrix.Width;
            int height = matrix.Height;
            Color32 black = new Color32(0, 0, 0, 255);
            Color32 white = new Color32(255, 255, 255, 255);
            Color32[] pixels = new Color32[width * height];
            for (int y = 0; y < height; y++)
            {
                int row = (height - 1 - y) * width;
                for (int x = 0; x < width; x++)
                {
                    pixels[row + x] = matrix[x, y] ? black : white;
                }
            }
            Texture2D texture = new Texture2D(width, height);
            texture.SetPixels32(pixels);
            texture.Apply();
            tex.mainTexture = texture;
            Debuger.Log("CreateQR: " + width + "x" + height + " code of " + str);
        }
    }
}
