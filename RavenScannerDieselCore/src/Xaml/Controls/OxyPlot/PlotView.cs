using OxyPlot;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using System;
using Xamarin.Forms;

namespace Raven.ScannerDiesel.Core.Xaml.Controls.OxyPlot
{

    /// <summary>
    /// Conversions from OxyPlot drawing values to their SkiaSharp counterparts.
    /// </summary>
    public static class ExtensionMethods
    {
        public static SKColor ToSKColor(this OxyColor color)
        {
            // Invisible colours map to fully transparent black instead of keeping their own
            // channel values.
            if (!color.IsInvisible())
            {
                return new SKColor(color.R, color.G, color.B, color.A);
            }

            return new SKColor(0, 0, 0, 0);
        }

        /// <summary>
        /// Any LineJoin value not listed below throws InvalidOperationException, so a new join kind
        /// needs its own case here.
        /// </summary>
        public static SKStrokeJoin Convert(this LineJoin join)
        {
            switch (join)
            {
                case LineJoin.Bevel:
                    return SKStrokeJoin.Bevel;
                case LineJoin.Miter:
                    return SKStrokeJoin.Miter;
                case LineJoin.Round:
                    return SKStrokeJoin.Round;
                default:
                    throw new InvalidOperationException("Invalid join type.");
            }
        }

    }

    /// <summary>
    /// Renders an OxyPlot model onto a SkiaSharp canvas. Tracker, zoom rectangle, clipboard and
    /// cursor requests are accepted and ignored.
    /// </summary>
    public class PlotView : SKCanvasView, IPlotView
    {
        /// <summary>
        ///   Identifies the PlotModel bindable property.
        /// </summary>
        /// <value>The identifier for the <see cref="PlotModel" /> bindable property.</value>
        public static BindableProperty PlotModelProperty = BindableProperty.Create(
            "PlotModel",
            typeof(PlotModel),
            typeof(PlotView),
            default(PlotModel),
            BindingMode.OneWay,
            null,
            PlotModelChanged,
            null,
            null);

        /// <summary>
        /// Both flags are read and written only under invalidateLock. They carry a pending update
        /// from InvalidatePlot to the next paint.
        /// </summary>
        private bool isModelInvalidated;
        private bool updateDataFlag;
        private SKCanvasRenderContext renderContext;
        private PlotModel plotModel;
        private readonly object invalidateLock = new object();
        private readonly object renderingLock = new object();
        /// <summary>
        /// Divisor between view size and plot units. At 1.0 the model is laid out at Width by
        /// Height.
        /// </summary>
        private double scale = 1.0;

        public PlotView()
        {
            renderContext = new SKCanvasRenderContext(scale);
            PaintSurface += PlotView_PaintSurface;
        }

        private void PlotView_PaintSurface(object sender, SKPaintSurfaceEventArgs e)
        {
            var canvas = e.Surface.Canvas;

            var model = ActualModel;

            // With no model the surface is cleared to transparent, so a previous plot doesn't
            // linger.
            if (model == null)
            {
                canvas.Clear();
                return;
            }

            if (model.Background.IsVisible())
            {
                canvas.Clear(model.Background.ToSKColor());
            }
            else
            {
                canvas.Clear();
            }

            // The model update runs here on the paint pass, not in InvalidatePlot. Both flags are
            // reset inside the same lock, so an invalidation that arrives afterwards is kept for
            // the next paint.
            lock (invalidateLock)
            {
                if (isModelInvalidated)
                {
                    ((IPlotModel)model).Update(updateDataFlag);
                    updateDataFlag = false;
                    isModelInvalidated = false;
                }
            }

            // Rendering is serialised so that only one paint at a time uses the shared render
            // context and its target canvas.
            lock (renderingLock)
            {
                renderContext.SetTarget(canvas);
                ((IPlotModel)model).Render(renderContext, Width / scale, Height / scale);
            }
        }

        /// <summary>
        ///   Gets or sets the plot model.
        /// </summary>
        /// <value>The plot model.</value>
        public PlotModel PlotModel
        {
            get
            {
                return (PlotModel)GetValue(PlotModelProperty);
            }

            set
            {
                SetValue(PlotModelProperty, value);
            }
        }

        /// <summary>
        ///   When the model is replaced, we need to hook it up to the view.
        /// </summary>
        /// <param name="bindable">The changed bindable object.</param>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        private static void PlotModelChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // Detach from the old model before attaching the new one, so the previous model no
            // longer refers to this view.
            if (oldValue != null)
            {
                ((IPlotModel)oldValue).AttachPlotView(null);
            }

            if (newValue != null)
            {
                ((IPlotModel)newValue).AttachPlotView((IPlotView)bindable);
            }

            ((PlotView)bindable).InvalidatePlot(true);
        }

        /// <summary>
        ///   Gets the model.
        /// </summary>
        /// <value>The model.</value>
        global::OxyPlot.Model global::OxyPlot.IView.ActualModel
        {
            get
            {
                return PlotModel;
            }
        }

        /// <summary>
        ///   Gets or sets the Controller. (Actual type is <see cref="T:OxyPlot.IPlotController" />.)
        /// </summary>
        /// <value>The controller.</value>
        public IPlotController Controller { get; set; }

        /// <summary>
        ///   Gets the actual plot model.
        /// </summary>
        /// <value>The actual plot model.</value>
        public PlotModel ActualModel
        {
            get
            {
                return PlotModel;
            }
        }

        /// <summary>
        ///   Gets the actual controller.
        /// </summary>
        /// <value>The actual controller.</value>
        public IController ActualController
        {
            get
            {
                return Controller;
            }
        }

        /// <summary>
        ///   Gets the client area rectangle.
        /// </summary>
        /// <value>The client area.</value>
        public OxyRect ClientArea
        {
            get
            {
                return new OxyRect(0, 0, Width, Height);
            }
        }

        /// <summary>
        ///   Hides the tracker.
        /// </summary>
        public void HideTracker()
        {
        }

        /// <summary>
        ///   Hides the zoom rectangle.
        /// </summary>
        public void HideZoomRectangle()
        {
        }

        /// <summary>
        ///   Invalidates the plot (not blocking the UI thread)
        /// </summary>
        /// <param name="updateData">Update the data.</param>
        public void InvalidatePlot(bool updateData = true)
        {
            // OR-ing keeps a pending data update: calling with true and then with false before a
            // paint still updates the data.
            lock (invalidateLock)
            {
                isModelInvalidated = true;
                updateDataFlag = updateDataFlag || updateData;
            }

            // Surface invalidation is marshalled to the UI thread, so this method can be called
            // from any thread.
            Aplicativo.Instance.RunOnUIThread(() => { this.InvalidateSurface(); });
        }

        /// <summary>
        ///   Sets the text on the clipboard.
        /// </summary>
        /// <param name="text">The text.</param>
        public void SetClipboardText(string text)
        {
        }

        /// <summary>
        ///   Sets the type of the cursor.
        /// </summary>
        /// <param name="cursorType">Type of the cursor.</param>
        public void SetCursorType(CursorType cursorType)
        {
        }

        /// <summary>
        ///   Shows the tracker.
        /// </summary>
        /// <param name="trackerHitResult">The current tracker hit result (or null).</param>
        public void ShowTracker(TrackerHitResult trackerHitResult)
        {
        }

        /// <summary>
        ///   Shows the zoom rectangle.
        /// </summary>
        /// <param name="rectangle">The zoom rectangle.</param>
        public void ShowZoomRectangle(OxyRect rectangle)
        {
        }
    }
}
