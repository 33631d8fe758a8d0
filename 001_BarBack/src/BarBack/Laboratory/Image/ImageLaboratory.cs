/*
 * Builds drink pictures by stacking layer art from the app's embedded resources, draws them onto a
 * SkiaSharp canvas, and encodes the result as PNG bytes. It keeps those bytes as files through the
 * platform helper, or in memory when no helper is set or saving fails. GetDrink reuses a kept file
 * named after the drink's image key, while BuildDrinkImage always writes a new, uniquely named
 * temporary file. Drawing and saving share one lock, so a file check and the save that follows it
 * are never interleaved with other drawing, saving or bulk deletion. The icon methods only turn
 * names into file image sources.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

using BarBack.Common.Adapter;
using BarBack.Core.Drink.Interface;
using BarBack.Core.Model.BarBackModel;
using BarBack.Laboratory.Image.DrinkBuilder;
using BarBack.Service.Image;

using SkiaSharp;

using Xamarin.Forms;

namespace BarBack.Laboratory.Image
{
    /// <summary>
    /// Draws the drink pictures from their glass, colour, ice, bubbles, rims and garnishes,
    /// keeps them as files through the platform's image helper, and names the app's other images
    /// </summary>
    public static class ImageLaboratory
    {
        #region Constant

        private static readonly string FOLDER_DRINKS = "drinks";
        private static readonly string FOLDER_TEMPORARY = "drinks_temp";
        private static readonly string ART_RESOURCE_PREFIX = "BarBack.Resource.Image.DrinkBuilder.";
        /// <summary>
        /// The side in pixels of the square canvas, of the blank placeholder art and of the
        /// liquid's offscreen bitmap. It is also the end point of the gradient.
        /// </summary>
        private static readonly int IMAGE_SIZE = 256;

        #endregion

        #region Property

        /// <summary>
        /// While this is null, GetDrink never finds a kept file and always draws again, and Save
        /// gives in-memory sources.
        /// </summary>
        public static IPlatformImageHelper ImageHelper { get; private set; }

        private static readonly object m_Lock = new object();

        #endregion

        public static void SetHelper(IPlatformImageHelper helper)
        {
            ImageHelper = helper;
        }

        #region Drink

        /// <summary>
        /// The drink's picture, drawn once and kept; forceRebuild draws it anew (a custom recipe may have changed)
        /// </summary>
        public static ImageSource GetDrink(IDrink drink, bool forceRebuild)
        {
            DrinkBuilderImageProperties properties = DrinkImagePropertiesAdapter.ToImageProperties(drink);
            // The file name depends only on ImageKey, so drinks whose properties give the same key
            // share one kept file.
            string fileName = $"{properties.ImageKey}.png";

            lock (m_Lock)
            {
                if (!forceRebuild && ImageHelper != null && ImageHelper.DoesImageExist(FOLDER_DRINKS, fileName, out string existingPath))
                {
                    return ImageSource.FromFile(existingPath);
                }

                // Draws only when there is no helper, the file is missing, or a rebuild is forced;
                // an existing file with the same name is then overwritten through the helper.
                return Save(Draw(properties), FOLDER_DRINKS, fileName).ImageSource;
            }
        }

        public static DrinkBuilderImageSource BuildDrinkImage(IDrink drink)
        {
            return BuildDrinkImage(DrinkImagePropertiesAdapter.ToImageProperties(drink));
        }

        /// <summary>
        /// Draws a picture into the temporary folder; the caller deletes it when done
        /// </summary>
        public static DrinkBuilderImageSource BuildDrinkImage(DrinkBuilderImageProperties properties)
        {
            lock (m_Lock)
            {
                // The "N" format gives 32 hex digits with no dashes, so each call writes a file
                // with a new name.
                return Save(Draw(properties), FOLDER_TEMPORARY, $"{Guid.NewGuid():N}.png");
            }
        }

        public static void DeleteDrinkImage(string folder, string fileName)
        {
            ImageHelper?.DeleteImage(folder, fileName);
        }

        /// <summary>
        /// Deletes the kept drink pictures, and the temporary ones too when asked
        /// </summary>
        public static void DeleteAllDrinkImages(bool includeTemporary)
        {
            lock (m_Lock)
            {
                // With no helper set, nothing is deleted.
                ImageHelper?.DeleteAllImages(FOLDER_DRINKS);
                if (includeTemporary)
                {
                    ImageHelper?.DeleteAllImages(FOLDER_TEMPORARY);
                }
            }
        }

        private static byte[] Draw(DrinkBuilderImageProperties properties)
        {
            var layers = new List<BaseComplexBitMap>();
            // A glass without a key gives art names that start with the underscore, and missing
            // art becomes a transparent blank layer.
            string glassKey = (properties.Glass as IDrinkBuilderImageKeySource)?.DrinkBuilderImageKey ?? string.Empty;

            // The order of the list is the drawing order, back to front: glass back, liquid, ice,
            // bubbles, glass front, then rims and garnishes over everything.
            layers.Add(new ComplexBitmap(LoadArt(glassKey + "_back")));
            layers.Add(CreateLiquid(LoadArt(glassKey + "_liquid"), properties));
            if (properties.HasIce)
            {
                layers.Add(new ComplexBitmap(LoadArt(glassKey + "_ice")));
            }
            if (properties.IsBubbly)
            {
                layers.Add(new ComplexBitmap(LoadArt(glassKey + "_bubbles")));
            }
            layers.Add(new ComplexBitmap(LoadArt(glassKey + "_front")));
            layers.Add(CreateGroup(properties.Rims.Select(x => glassKey + "_rim_" + x.DrinkBuilderImageKey)));
            layers.Add(CreateGroup(properties.Garnishes.Select(x => glassKey + "_garnish_" + x.DrinkBuilderImageKey)));

            using (var surface = SKSurface.Create(new SKImageInfo(IMAGE_SIZE, IMAGE_SIZE)))
            {
                SKCanvas canvas = surface.Canvas;
                canvas.Clear(SKColors.Transparent);
                foreach (BaseComplexBitMap layer in layers)
                {
                    DrawLayer(canvas, layer);
                }

                using (SKImage image = surface.Snapshot())
                using (SKData data = image.Encode(SKEncodedImageFormat.Png, 100))
                {
                    return data.ToArray();
                }
            }
        }

        private static PaintableComplexBitmap CreateLiquid(SKBitmap mask, DrinkBuilderImageProperties properties)
        {
            BarBackDrinkColor color = properties.Color;
            // A non-opaque drink uses alpha 200 of 255, about 78 percent, so the glass back shows
            // through the liquid.
            byte alpha = properties.IsColorOpaque ? (byte)255 : (byte)200;
            SKColor first = ParseColor(color?.Hex1, alpha);
            // With SrcIn, the colour filter keeps the mask's shape and alpha but replaces its
            // colour. An unparsable or missing Hex1 gives a transparent colour, which leaves the
            // liquid invisible.
            var paint = new SKPaint { ColorFilter = SKColorFilter.CreateBlendMode(first, SKBlendMode.SrcIn) };

            if (properties.IsColorLayered && color != null && color.IsMultiColored)
            {
                // Only the non-empty hex values are kept, in order, so the gradient runs from Hex1
                // at the top (y = 0) to the last present colour at the bottom (y = IMAGE_SIZE).
                // Clamp holds the end colours beyond that range.
                SKColor[] colors = new[] { color.Hex1, color.Hex2, color.Hex3 }
                    .Where(x => !string.IsNullOrEmpty(x))
                    .Select(x => ParseColor(x, alpha))
                    .ToArray();
                var gradient = new SKPaint
                {
                    BlendMode = SKBlendMode.SrcIn,
                    Shader = SKShader.CreateLinearGradient(new SKPoint(0, 0), new SKPoint(0, IMAGE_SIZE), colors, SKShaderTileMode.Clamp)
                };
                return new PaintableComplexBitmap(mask, paint, gradient);
            }

            return new PaintableComplexBitmap(mask, paint);
        }

        private static ComplexBitmapGroup CreateGroup(IEnumerable<string> keys)
        {
            var group = new ComplexBitmapGroup();
            group.Bitmaps.AddRange(keys.Select(x => new ComplexBitmap(LoadArt(x))));
            return group;
        }

        private static void DrawLayer(SKCanvas canvas, BaseComplexBitMap layer)
        {
            // Groups are flattened recursively, so rims and garnishes are drawn in the order their
            // keys were listed.
            if (layer is ComplexBitmapGroup group)
            {
                group.Bitmaps.ForEach(x => DrawLayer(canvas, x));
            }
            else if (layer is PaintableComplexBitmap paintable && paintable.PaintType == PaintType.Gradient)
            {
                // the gradient is painted where the liquid's mask is
                using (var liquid = new SKBitmap(IMAGE_SIZE, IMAGE_SIZE))
                using (var liquidCanvas = new SKCanvas(liquid))
                {
                    liquidCanvas.Clear(SKColors.Transparent);
                    // The mask is drawn alone on a separate transparent bitmap, because SrcIn
                    // keeps the source only where the destination has alpha. On the main canvas it
                    // would clear everything outside the liquid, including the glass back.
                    liquidCanvas.DrawBitmap(paintable.Bitmap, Destination(paintable));
                    // The full-size rectangle is painted, but SrcIn leaves the gradient only where
                    // the mask has pixels.
                    liquidCanvas.DrawRect(new SKRect(0, 0, IMAGE_SIZE, IMAGE_SIZE), paintable.GradientPaint);
                    canvas.DrawBitmap(liquid, 0, 0);
                }
            }
            else if (layer is ComplexBitmap bitmap && bitmap.Bitmap != null)
            {
                // Layers without a bitmap are skipped. A paintable layer that is not a gradient is
                // drawn with its tint paint, and a plain layer gets a null paint, so its art is
                // drawn unchanged.
                canvas.DrawBitmap(bitmap.Bitmap, Destination(bitmap), (bitmap as PaintableComplexBitmap)?.BitmapPaint);
            }
        }

        private static SKRect Destination(BaseComplexBitMap layer)
        {
            // SKRect.Create takes x, y, width and height. Left 10, Top 20, Width 100 and Height 50
            // give the rectangle from (10, 20) to (110, 70).
            return SKRect.Create(layer.Left, layer.Top, layer.Width, layer.Height);
        }

        /// <summary>
        /// The art of a layer, from the app's images; missing art is a blank placeholder
        /// </summary>
        private static SKBitmap LoadArt(string key)
        {
            // The key "k_back" is looked up as "BarBack.Resource.Image.DrinkBuilder.k_back.png".
            // The stream is disposed once the art is decoded.
            using (Stream stream = typeof(ImageLaboratory).GetTypeInfo().Assembly.GetManifestResourceStream($"{ART_RESOURCE_PREFIX}{key}.png"))
            {
                if (stream != null)
                {
                    SKBitmap art = SKBitmap.Decode(stream);
                    if (art != null)
                    {
                        return art;
                    }
                }
            }

            // A missing resource or a failed decode gives this transparent square instead, so Draw
            // never gets a null layer.
            var blank = new SKBitmap(IMAGE_SIZE, IMAGE_SIZE);
            blank.Erase(SKColors.Transparent);
            return blank;
        }

        private static SKColor ParseColor(string hex, byte alpha)
        {
            if (!string.IsNullOrEmpty(hex) && SKColor.TryParse(hex, out SKColor color))
            {
                // The parsed colour's own alpha is replaced by the drink's alpha.
                return color.WithAlpha(alpha);
            }
            return SKColors.Transparent;
        }

        private static DrinkBuilderImageSource Save(byte[] png, string folder, string fileName)
        {
            // Folder and FileName are filled even when nothing is written, so callers can pass
            // them to DeleteDrinkImage either way.
            var result = new DrinkBuilderImageSource { Folder = folder, FileName = fileName };

            if (ImageHelper != null && ImageHelper.SaveImage(png, folder, fileName, out string filePath))
            {
                result.ImageSource = ImageSource.FromFile(filePath);
            }
            else
            {
                // The factory opens a new stream over the same bytes on each call, so the source
                // can be loaded more than once.
                result.ImageSource = ImageSource.FromStream(() => new MemoryStream(png));
            }

            return result;
        }

        #endregion

        #region Icon

        public static ImageSource GetCheckmark(bool isChecked)
        {
            // The returned string becomes a file image source through Xamarin.Forms' implicit
            // conversion from string.
            return isChecked ? "ic_checkmark_checked.png" : "ic_checkmark_unchecked.png";
        }

        public static ImageSource GetBookmark(bool isBookmarked)
        {
            return isBookmarked ? "ic_bookmark_checked.png" : "ic_bookmark_unchecked.png";
        }

        public static ImageSource GetGlass(BarBackGlass glass)
        {
            return $"ic_glass_{(glass as IDrinkBuilderImageKeySource).DrinkBuilderImageKey}.png";
        }

        public static ImageSource GetDrinkPackIcon(IDrinkPack drinkPack)
        {
            // A null pack, or a pack whose model is not an IBarBackModel, gives an empty tag and
            // so the shared custom icon.
            return GetDrinkPackIcon(drinkPack?.Model is IBarBackModel model ? model.Tag : string.Empty);
        }

        /// <summary>
        /// The icon of the pack with that tag; custom packs (no tag) share one
        /// </summary>
        public static ImageSource GetDrinkPackIcon(string drinkPackTag)
        {
            // The tag "Classic" gives "ic_classic.png".
            return string.IsNullOrEmpty(drinkPackTag) ? "ic_drink_pack_custom.png" : $"ic_{drinkPackTag.ToLowerInvariant()}.png";
        }

        public static ImageSource GetDrinkPackBanner(IDrinkPack drinkPack)
        {
            // Returns no image when the pack has no IBarBackModel; otherwise the tag is
            // lower-cased as in the icon name.
            return drinkPack?.Model is IBarBackModel model ? $"banner_{model.Tag.ToLowerInvariant()}.png" : null;
        }

        public static ImageSource GetDrinkPackRibbon(IDrinkPack drinkPack)
        {
            return drinkPack?.Model is IBarBackModel model ? $"ribbon_{model.Tag.ToLowerInvariant()}.png" : null;
        }

        #endregion
    }
}
