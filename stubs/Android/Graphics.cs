// Stands in for Android.Graphics (Bitmap, BitmapFactory, Canvas, Paint, Color) and Android.Media.ThumbnailUtils,
// handing on to SkiaSharp for real decoding, scaling, drawing and JPEG output.
using System;
using System.IO;
using System.Threading.Tasks;
using SkiaSharp;

namespace Android.Graphics
{
    public struct Color : IEquatable<Color>
    {
        public Color(int r, int g, int b, int a = 255) { R = (byte)r; G = (byte)g; B = (byte)b; A = (byte)a; }
        public byte R { get; }
        public byte G { get; }
        public byte B { get; }
        public byte A { get; }
        public static Color Red => new Color(255, 0, 0);
        public static Color Orange => new Color(255, 165, 0);
        public bool Equals(Color o) => R == o.R && G == o.G && B == o.B && A == o.A;
        public override bool Equals(object o) => o is Color c && Equals(c);
        public override int GetHashCode() => (A << 24) | (R << 16) | (G << 8) | B;
        public static bool operator ==(Color a, Color b) => a.Equals(b);
        public static bool operator !=(Color a, Color b) => !a.Equals(b);
        internal SKColor Sk => new SKColor(R, G, B, A);
    }

    public class Bitmap : Java.Lang.Object
    {
        internal readonly SKBitmap Sk;
        internal Bitmap(SKBitmap sk) { Sk = sk; }
        public int Width => Sk.Width;
        public int Height => Sk.Height;

        public sealed class CompressFormat
        {
            internal readonly SKEncodedImageFormat Format;
            CompressFormat(SKEncodedImageFormat f) { Format = f; }
            public static readonly CompressFormat Jpeg = new CompressFormat(SKEncodedImageFormat.Jpeg);
        }

        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            using var data = Sk.Encode(format.Format, quality);
            if (data == null) return false;
            data.SaveTo(stream);
            return true;
        }

        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter)
        {
            // Zero or negative sizes are clamped to 1 pixel, whereas Android's createScaledBitmap
            // throws IllegalArgumentException for them.
            var dst = src.Sk.Resize(new SKImageInfo(Math.Max(1, dstWidth), Math.Max(1, dstHeight)), new SKSamplingOptions(filter ? SKFilterMode.Linear : SKFilterMode.Nearest));
            return new Bitmap(dst);
        }
        public static Bitmap CreateBitmap(Bitmap src, int x, int y, int width, int height)
        {
            var dst = new SKBitmap(width, height);
            src.Sk.ExtractSubset(dst, new SKRectI(x, y, x + width, y + height));
            return new Bitmap(dst.Copy());
        }
    }

    public static class BitmapFactory
    {
        static Bitmap Wrap(SKBitmap sk) => sk == null ? null : new Bitmap(sk);
        public static Bitmap DecodeFile(string pathName) => File.Exists(pathName) ? Wrap(SKBitmap.Decode(pathName)) : null;
        public static Bitmap DecodeByteArray(byte[] data, int offset, int length)
        {
            if (data == null || length <= 0) return null;
            var copy = new byte[length];
            Array.Copy(data, offset, copy, 0, length);
            return Wrap(SKBitmap.Decode(copy));
        }
        /// <summary>Decodes the app's Resources/drawable/NAME.* file (a shape .xml draws as a blank 64x64 square); a resource the app does not hold throws.</summary>
        public static Bitmap DecodeResource(Android.Content.Res.Resources res, int id)
        {
            var path = Android.Host.ResourceTable.DrawablePath(id) ?? throw new Exception("Resources$NotFoundException: drawable ID #0x" + id.ToString("x"));
            return Wrap(path.EndsWith(".xml") ? new SKBitmap(64, 64) : SKBitmap.Decode(path));
        }
    }

    public class Paint : Java.Lang.Object
    {
        public Color Color { get; set; }
        public float StrokeWidth { get; set; }
        public bool AntiAlias { get; set; }
        internal Style PaintStyle = Style.Fill;
        public void SetStyle(Style style) => PaintStyle = style;

        public sealed class Style
        {
            internal readonly SKPaintStyle Sk;
            Style(SKPaintStyle s) { Sk = s; }
            public static readonly Style Fill = new Style(SKPaintStyle.Fill);
        }

        internal SKPaint ToSk() => new SKPaint { Color = Color.Sk, StrokeWidth = StrokeWidth, Style = PaintStyle.Sk, IsAntialias = AntiAlias };
    }

    public class Canvas : Java.Lang.Object
    {
        internal readonly SKCanvas Sk;
        public Canvas(Bitmap bitmap) { Sk = new SKCanvas(bitmap.Sk); Width = bitmap.Width; Height = bitmap.Height; }
        public int Width { get; }
        public int Height { get; }
        public void DrawBitmap(Bitmap bitmap, float left, float top, Paint paint)
        {
            using var p = paint?.ToSk();
            Sk.DrawBitmap(bitmap.Sk, left, top, p);
        }
        public void DrawCircle(float cx, float cy, float radius, Paint paint) { using var p = paint.ToSk(); Sk.DrawCircle(cx, cy, radius, p); }
    }
}

namespace Android.Media
{
    using Android.Graphics;

    public static class ThumbnailUtils
    {
        /// <summary>Scales the source so it covers width x height, then crops the centre.</summary>
        public static Bitmap ExtractThumbnail(Bitmap source, int width, int height)
        {
            if (source == null || width <= 0 || height <= 0) return source;
            float scale = Math.Max((float)width / source.Width, (float)height / source.Height);
            int sw = Math.Max(width, (int)Math.Round(source.Width * scale)), sh = Math.Max(height, (int)Math.Round(source.Height * scale));
            var scaled = Bitmap.CreateScaledBitmap(source, sw, sh, true);
            return Bitmap.CreateBitmap(scaled, (sw - width) / 2, (sh - height) / 2, width, height);
        }
        public static Task<Bitmap> ExtractThumbnailAsync(Bitmap source, int width, int height) => Task.Run(() => ExtractThumbnail(source, width, height));
    }
}
