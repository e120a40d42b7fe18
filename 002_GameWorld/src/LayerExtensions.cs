/*
 * Converts between a LayerMask and a single layer index: a mask is read as its lowest set bit, and
 * an index becomes a one-bit mask.
 */
using UnityEngine;

public static class LayerExtensions
{
    public static int ToLayer(this LayerMask layerMask)
    {
        // Each test is true when bit n is already set in the mask, so the first match is the
        // lowest set layer: mask 12 (bits 2 and 3) gives 2. A mask with no bits set fails every
        // test and yields 31, the same as a mask holding only layer 31.
        return (layerMask == (layerMask | (1 << 0))) ? 0 :
           (layerMask == (layerMask | (1 << 1))) ? 1 :
           (layerMask == (layerMask | (1 << 2))) ? 2 :
           (layerMask == (layerMask | (1 << 3))) ? 3 :
           (layerMask == (layerMask | (1 << 4))) ? 4 :
           (layerMask == (layerMask | (1 << 5))) ? 5 :
           (layerMask == (layerMask | (1 << 6))) ? 6 :
           (layerMask == (layerMask | (1 << 7))) ? 7 :
           (layerMask == (layerMask | (1 << 8))) ? 8 :
           (layerMask == (layerMask | (1 << 9))) ? 9 :
           (layerMask == (layerMask | (1 << 10))) ? 10 :
           (layerMask == (layerMask | (1 << 11))) ? 11 :
           (layerMask == (layerMask | (1 << 12))) ? 12 :
           (layerMask == (layerMask | (1 << 13))) ? 13 :
           (layerMask == (layerMask | (1 << 14))) ? 14 :
           (layerMask == (layerMask | (1 << 15))) ? 15 :
           (layerMask == (layerMask | (1 << 16))) ? 16 :
           (layerMask == (layerMask | (1 << 17))) ? 17 :
           (layerMask == (layerMask | (1 << 18))) ? 18 :
           (layerMask == (layerMask | (1 << 19))) ? 19 :
           (layerMask == (layerMask | (1 << 20))) ? 20 :
           (layerMask == (layerMask | (1 << 21))) ? 21 :
           (layerMask == (layerMask | (1 << 22))) ? 22 :
           (layerMask == (layerMask | (1 << 23))) ? 23 :
           (layerMask == (layerMask | (1 << 24))) ? 24 :
           (layerMask == (layerMask | (1 << 25))) ? 25 :
           (layerMask == (layerMask | (1 << 26))) ? 26 :
           (layerMask == (layerMask | (1 << 27))) ? 27 :
           (layerMask == (layerMask | (1 << 28))) ? 28 :
           (layerMask == (layerMask | (1 << 29))) ? 29 :
           (layerMask == (layerMask | (1 << 30))) ? 30 : 31;
    }

    public static LayerMask ToLayerMask(this int indexLayer)
    {
        // The int result converts implicitly to LayerMask, so index 5 gives mask 32. C# uses only
        // the low five bits of the shift count, so index 32 gives 1.
        return 1 << indexLayer;
    }
}
