/*
 * Enumerates ten mark kinds: Plus, four tee variants, four corner variants and None, numbered zero
 * to nine in declaration order.
 */
using System.Windows.Forms;
using System.Windows;
using System.Drawing;
using System.Drawing.Imaging;
using OSGeo.GDAL;
using OSGeo.OSR;
using Point = System.Drawing.Point;

namespace ZalsaTec
{
    public enum MarkType
    {
        Plus,
        TopTee,
        BotTee,
        LeftTee,
        RightTee,
        TopLeftCorn,
        BotLeftCorn,
        TopRightCorn,
        BotRightCorn,
        None
    }
} // namespace
