/*
 * Wraps SkiaSharp bitmaps in objects that carry a placement rectangle (Top, Left, Width, Height)
 * for the drink builder's drawable interface. Implicit conversions to and from SKBitmap let
 * callers pass a raw bitmap wherever a wrapper is expected. A group holds a list of wrapped
 * bitmaps under a rectangle of its own. The paintable variant adds the paint objects used to draw
 * the bitmap, and a PaintType that records which constructor supplied them.
 */
using System.Collections.Generic;
using SkiaSharp;
using BarBack.Laboratory.Image;
using BarBack.Laboratory.Image.DrinkBuilder;

namespace BarBack.Service.Image
{
    public abstract class BaseComplexBitMap : IDrinkBuilderDrawable
    {
        public int Top { get; set; }
        public int Left { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }

        /// <summary>
        /// Every rectangle starts at zero. Only ComplexBitmap fills in Width and Height, and
        /// nothing in these classes sets Top or Left.
        /// </summary>
        public BaseComplexBitMap()
        {
            Top = 0;
            Left = 0;
            Width = 0;
            Height = 0;
        }
    }

    public class ComplexBitmapGroup : BaseComplexBitMap
    {
        /// <summary>
        /// Only the reference is read-only from outside; the list itself is mutable, so members are
        /// added through this property.
        /// </summary>
        public List<ComplexBitmap> Bitmaps { get; private set; }
        public ComplexBitmapGroup() : base()
        {
            Bitmaps = new List<ComplexBitmap>();
        }
    }

    public class ComplexBitmap : BaseComplexBitMap
    {
        public SKBitmap Bitmap { get; private set; }
        /// <summary>
        /// Converting a null SKBitmap still produces a wrapper, with a null Bitmap and a 0x0 size,
        /// rather than a null wrapper.
        /// </summary>
        public static implicit operator ComplexBitmap(SKBitmap b) { return new ComplexBitmap(b); }
        public static implicit operator SKBitmap(ComplexBitmap b) { return b.Bitmap; }
        public ComplexBitmap(SKBitmap b) : base()
        {
            Bitmap = b;

            // A null bitmap leaves Width and Height at the zero set by the base constructor.
            if (b != null)
            {
                Width = b.Width;
                Height = b.Height;
            }
        }
    }

    public class PaintableComplexBitmap : ComplexBitmap
    {
        public SKPaint BitmapPaint { get; private set; }
        public SKPaint GradientPaint { get; private set; }
        public PaintType PaintType { get; private set; }
        /// <summary>
        /// This conversion goes through the single-paint constructor, so the result has a null
        /// BitmapPaint and a PaintType of Filter.
        /// </summary>
        public static implicit operator PaintableComplexBitmap(SKBitmap b) { return new PaintableComplexBitmap(b, null); }
        public static implicit operator SKBitmap(PaintableComplexBitmap b) { return b.Bitmap; }
        public PaintableComplexBitmap(SKBitmap b, SKPaint paint) : base(b)
        {
            BitmapPaint = paint;
            PaintType = PaintType.Filter;
        }
        /// <summary>
        /// Chains to the two-argument constructor, which sets PaintType to Filter, and then
        /// overwrites it with Gradient. PaintType therefore reflects which constructor was used.
        /// </summary>
        public PaintableComplexBitmap(SKBitmap b, SKPaint paint, SKPaint gradient) : this(b, paint)
        {
            GradientPaint = gradient;
            PaintType = PaintType.Gradient;
        }
    }
}
