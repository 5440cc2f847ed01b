/*
 * Holds static font tables: a point size per fontSize, a float per fontType (gotham 0, bbRank -3),
 * and a separate testingSize value. Both tables are plain dictionaries, so looking up an unlisted
 * key throws.
 */
using System.Collections.Generic;

namespace FenroTor.Values
{
    #region Fonts
    public class Fonts
    {
        public static Dictionary<Definitions.fontSize, float> size = new Dictionary<Definitions.fontSize, float>() {
            {Definitions.fontSize.ubig,31},
            {Definitions.fontSize.big,24},
            {Definitions.fontSize.medium,16},
            {Definitions.fontSize.small,12.6f},
            {Definitions.fontSize.usmall,9},
        
        };
        public static Dictionary<Definitions.fontType, float> font = new Dictionary<Definitions.fontType, float>() {
            {Definitions.fontType.gotham,0},
            {Definitions.fontType.bbRank,-3},
        };

        public static float testingSize = 500;
    }
#endregion
}
