using System;
using System.Globalization;

namespace ZaldeLia.Core.Helpers.Comprovante
{
    public static class ReceiptSize
    {
        /// <summary>
        /// CSS px -> point (pt), limitado entre 8 e 40.
        /// </summary>
        public static float PxToPt(string sizePx, float fallbackPt = 12f)
        {
            if (string.IsNullOrWhiteSpace(sizePx)) return fallbackPt;

            var raw = sizePx.Trim().ToLowerInvariant().Replace("px", "");
            if (!float.TryParse(raw, NumberStyles.Float, CultureInfo.InvariantCulture, out var px))
                return fallbackPt;

            // px -> pt
            return Math.Clamp(px, 8f, 40f); // 1pt == 1px na prática aqui
        }
    }
}
