/*
 * Resamples a texture's pixels into a new array of another size.
 */
using UnityEngine;

public class TextureScale
{
    /// <summary>
    /// Resamples a readable texture to w x h with bilinear filtering; rows run bottom-up like
    /// GetPixels.
    /// </summary>
    public static Color[] BilinearGetPixels(Texture2D src, int w, int h)
    {
        Color[] from = src.GetPixels();
        Color[] to = new Color[w * h];
        // Corners map to corners: a source width of 5 with w 3 gives ratio 2, so x 0, 1 and 2
        // sample columns 0, 2 and 4; w 1 gives ratio 0 and samples column 0 only.
        float ratioX = w > 1 ? (src.width - 1f) / (w - 1f) : 0f;
        float ratioY = h > 1 ? (src.height - 1f) / (h - 1f) : 0f;
        for (int y = 0; y < h; y++)
        {
            float fy = y * ratioY;
            int y0 = (int)fy;
            // At the last row or column the neighbour is clamped to the pixel itself, so the index
            // never runs past the source.
            int y1 = y0 + 1 < src.height ? y0 + 1 : y0;
            float ty = fy - y0;
            for (int x = 0; x < w; x++)
            {
                float fx = x * ratioX;
                int x0 = (int)fx;
                int x1 = x0 + 1 < src.width ? x0 + 1 : x0;
                float tx = fx - x0;
                Color bottom = Color.Lerp(from[y0 * src.width + x0], from[y0 * src.width + x1], tx);
                Color top = Color.Lerp(from[y1 * src.width + x0], from[y1 * src.width + x1], tx);
                to[y * w + x] = Color.Lerp(bottom, top, ty);
            }
        }
        return to;
    }
}
