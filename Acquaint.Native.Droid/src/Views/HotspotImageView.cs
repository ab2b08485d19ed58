/*
 * A custom view that draws a job image at the top left: the thumbnail file if it decodes,
 * otherwise the Camera drawable. It marks each stored hotspot with an orange filled circle of
 * radius 20. When a finger lifts, it looks for a hotspot within that radius of the touch, or
 * builds a new one at the touch point. The new one carries the size of the last drawn canvas. The
 * hotspot goes to every registered listener, then the view redraws. The view never adds a hotspot
 * to the list itself; listeners decide what to do with it.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Acquaint.Models;
using Acquaint.Models.Job.Image.Hotspot;

namespace Acquaint.Native.Droid.Views
{
    [Register("views.HotspotImageView")]
    public class HotspotImageView : View
    {
        /// <summary>
        /// Listeners are notified in reverse order of registration on each release.
        /// </summary>
        private List<HotspotClickListener> hotspotClickListeners;
        private Context mContext;
        private JobImage _JobImage;
        private Paint hotspotCirclePaint;
        /// <summary>
        /// Canvas size from the last OnDraw. A new hotspot stores these values as its image size,
        /// so they are zero before the first draw.
        /// </summary>
        private int canvasWidth;
        private int canvasHeight;

        public interface HotspotClickListener
        {
            void Clicked(Hotspot hotspot);
        }

        public HotspotImageView(Context context) : base(context)
        {
            init(context);
        }

        public HotspotImageView (Context context, IAttributeSet attrs) : base (context, attrs)
        {
            init(context);
        }

        public HotspotImageView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            init(context);
        }

        /// <summary>
        /// Shared setup for all three constructors, so the listener list and the paint exist
        /// however the view is created.
        /// </summary>
        private void init(Context context)
        {
            mContext = context;
            hotspotClickListeners = new List<HotspotClickListener>();
            hotspotCirclePaint = new Paint();
            hotspotCirclePaint.Color = Color.Orange;
            hotspotCirclePaint.StrokeWidth = 40;
            hotspotCirclePaint.SetStyle(Paint.Style.Fill);
        }

        /// <summary>
        /// The bitmap is decoded again on every draw pass.
        /// </summary>
        protected override void OnDraw(Canvas canvas)
        {
            if (_JobImage != null)
            {
                Bitmap bitmap = null;
                if (!string.IsNullOrEmpty(_JobImage.thumbnailAbsolutePathName))
                {
                    bitmap = BitmapFactory.DecodeFile(_JobImage.thumbnailAbsolutePathName);
                }
                if (bitmap == null)
                {
                    bitmap = BitmapFactory.DecodeResource(Context.Resources, Resource.Drawable.Camera);
                }

                int bitmapWidth = bitmap.Width;
                int bitmapHeight = bitmap.Height;
                int canvasWidth = canvas.Width;
                int ch = bitmapHeight;

                this.canvasWidth = canvas.Width;
                this.canvasHeight = canvas.Height;
                
                // The bitmap is scaled down only when it is wider than the canvas, keeping its
                // aspect ratio. For example, a 2160x1440 bitmap on a 1080-wide canvas gives ch =
                // 1080*1440/2160 = 720. A narrower bitmap is drawn at its natural size.
                if (canvasWidth < bitmapWidth)
                {
                    //Resize
                    ch = canvasWidth * bitmapHeight / bitmapWidth;
                    bitmap = Bitmap.CreateScaledBitmap(bitmap, canvasWidth, ch, true);
                }

                canvas.DrawBitmap(bitmap, 0, 0, null);

                if (_JobImage.hotspots != null)
                {
                    for (int i = _JobImage.hotspots.Count - 1; i >= 0; i--)
                    {
                        var hotspot = _JobImage.hotspots[i];
                        // Hotspot x and y are drawn as canvas pixel positions exactly as stored.
                        canvas.DrawCircle(hotspot.x, hotspot.y, 20, hotspotCirclePaint);
                    }
                }
            }
            base.OnDraw(canvas);
        }

        /// <summary>
        /// Only Up does any work. Returning true for every event makes Android keep sending the
        /// rest of the gesture to this view.
        /// </summary>
        public override bool OnTouchEvent(MotionEvent e)
        {
            switch (e.Action)
            {
                case MotionEventActions.Up:
                    // When no image is set yet or it has no full-size path, the tap is consumed
                    // without building or reporting any hotspot.
                    if (_JobImage == null || string.IsNullOrEmpty(_JobImage.absolutePathName))
                    {
                        return true;
                    }
                    // An empty list here gives getTouchedHotspot something to scan and gives
                    // listeners a list to add to.
                    if (_JobImage.hotspots == null)
                    {
                        _JobImage.hotspots = new List<Hotspot>();
                    }

                    // An existing hotspot under the finger is reused; otherwise a new one is built
                    // from the touch coordinates truncated to whole pixels.
                    Hotspot touchedHotspot = getTouchedHotspot((int)e.GetX(), (int)e.GetY());
                    if (touchedHotspot == null)
                    {
                        touchedHotspot = new Hotspot();
                        touchedHotspot.x = (int)e.GetX();
                        touchedHotspot.y = (int)e.GetY();
                        touchedHotspot.imageHeight = canvasHeight;
                        touchedHotspot.imageWidth = canvasWidth;
                    }

                    for (int i = hotspotClickListeners.Count - 1; i >= 0; i--)
                    {
                        hotspotClickListeners[i].Clicked(touchedHotspot);
                    }

                    // The redraw shows any hotspot a listener has just added.
                    Invalidate();
                    break;
                case MotionEventActions.Down:
                    break;
                case MotionEventActions.Move:
                    break;
            }
            return true;
        }

        private Hotspot getTouchedHotspot(int x, int y)
        {
            for (int i = _JobImage.hotspots.Count - 1; i >= 0; i--)
            {
                var hotspot = _JobImage.hotspots[i];
                // A squared-distance test against the drawn radius of 20. For example, a hotspot
                // at (100,100) and a touch at (112,116) give 144+256=400 ≤ 400, which is a hit.
                // Scanning from the end returns the last overlapping hotspot in the list.
                if ((hotspot.x - x) * (hotspot.x - x) + (hotspot.y - y) * (hotspot.y - y) <= 20 * 20)
                {
                    return hotspot;
                }
            }
            return null;
        }

        /// <summary>
        /// This replaces the image reference and redraws. Later changes to that object's hotspots
        /// appear on the next redraw.
        /// </summary>
        public void setImage(JobImage jobImage)
        {
            this._JobImage = jobImage;
            Invalidate();
        }

        public void addHotspotClickListener(HotspotClickListener listener)
        {
            hotspotClickListeners.Add(listener);
        }
    }
}
