/*
 * Holds named, fully opaque Color32 constants (alpha 255) in hue families whose numbered shades
 * run from lighter to darker, for example BUTTER_1 (252, 233, 79) down to BUTTER_3 (196, 160, 0).
 * LogType draws its per-level light and dark colors from these, such as SCARLET_RED_2 and
 * SCARLET_RED_3 for Error.
 */
using UnityEngine;

namespace BelmeZa.Logging
{
    public static class TangoPalette
    {
        /// <summary>
        /// Static readonly Color32 values are structs, so callers reading a field get a copy and
        /// cannot alter the palette entry itself.
        /// </summary>
        public static readonly Color32 BUTTER_1 = new Color32(252, 233, 79, 255);
        public static readonly Color32 BUTTER_2 = new Color32(237, 212, 0, 255);
        public static readonly Color32 BUTTER_3 = new Color32(196, 160, 0, 255);
        public static readonly Color32 CHAMELEON_1 = new Color32(138, 226, 52, 255);
        public static readonly Color32 CHAMELEON_2 = new Color32(115, 210, 22, 255);
        public static readonly Color32 CHAMELEON_3 = new Color32(78, 154, 6, 255);
        public static readonly Color32 ORANGE_1 = new Color32(252, 175, 62, 255);
        public static readonly Color32 ORANGE_2 = new Color32(245, 121, 0, 255);
        public static readonly Color32 ORANGE_3 = new Color32(206, 92, 0, 255);
        public static readonly Color32 SKY_BLUE_1 = new Color32(114, 159, 207, 255);
        public static readonly Color32 SKY_BLUE_2 = new Color32(52, 101, 164, 255);
        public static readonly Color32 SKY_BLUE_3 = new Color32(32, 74, 135, 255);
        public static readonly Color32 PLUM_1 = new Color32(173, 127, 168, 255);
        public static readonly Color32 PLUM_2 = new Color32(117, 80, 123, 255);
        public static readonly Color32 PLUM_3 = new Color32(92, 53, 102, 255);
        public static readonly Color32 CHOCOLATE_1 = new Color32(233, 185, 110, 255);
        public static readonly Color32 CHOCOLATE_2 = new Color32(193, 125, 17, 255);
        public static readonly Color32 CHOCOLATE_3 = new Color32(143, 89, 2, 255);
        public static readonly Color32 SCARLET_RED_1 = new Color32(239, 41, 41, 255);
        public static readonly Color32 SCARLET_RED_2 = new Color32(204, 0, 0, 255);
        public static readonly Color32 SCARLET_RED_3 = new Color32(164, 0, 0, 255);
        /// <summary>
        /// SNOWY_WHITE and JET_BLACK stand alone as the two extremes, with no numbered shades.
        /// </summary>
        public static readonly Color32 SNOWY_WHITE = new Color32(255, 255, 255, 255);
        /// <summary>
        /// The neutral grays run to six shades instead of three, from ALUMINIUM_1 (238, 238, 236)
        /// to ALUMINIUM_6 (46, 52, 54); Trace uses ALUMINIUM_1 as its light color and ALUMINIUM_4
        /// as its dark one.
        /// </summary>
        public static readonly Color32 ALUMINIUM_1 = new Color32(238, 238, 236, 255);
        public static readonly Color32 ALUMINIUM_2 = new Color32(211, 215, 207, 255);
        public static readonly Color32 ALUMINIUM_3 = new Color32(186, 189, 182, 255);
        public static readonly Color32 ALUMINIUM_4 = new Color32(136, 138, 133, 255);
        public static readonly Color32 ALUMINIUM_5 = new Color32(85, 87, 83, 255);
        public static readonly Color32 ALUMINIUM_6 = new Color32(46, 52, 54, 255);
        public static readonly Color32 JET_BLACK = new Color32(0, 0, 0, 255);
    }
}
