// Stand-in for the LiveCharts.Wpf package (chart control), written from how the GUI uses it.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;

[assembly: XmlnsDefinition("http://livecharts.com/wpf", "LiveCharts.Wpf")]

namespace LiveCharts.Wpf
{
    /// <summary>
    /// Draws each series of Series as a plain line across the whole area, all scaled between the
    /// smallest and largest value of all series, with the titles in the series' colours at the top
    /// left. Redraws when series or values change, from any thread.
    /// </summary>
    public class CartesianChart : FrameworkElement
    {
        public static readonly DependencyProperty SeriesProperty = DependencyProperty.Register(
            nameof(Series), typeof(SeriesCollection), typeof(CartesianChart),
            new PropertyMetadata(null, (d, e) => ((CartesianChart)d).OnSeriesChanged((SeriesCollection)e.OldValue, (SeriesCollection)e.NewValue)));

        private static readonly Brush[] Palette = { Brushes.SteelBlue, Brushes.OrangeRed, Brushes.SeaGreen, Brushes.DarkOrchid, Brushes.Goldenrod, Brushes.Teal };

        private readonly List<IChartValues> watched = new List<IChartValues>();

        public SeriesCollection Series
        {
            get { return (SeriesCollection)GetValue(SeriesProperty); }
            set { SetValue(SeriesProperty, value); }
        }

        private void OnSeriesChanged(SeriesCollection oldSeries, SeriesCollection newSeries)
        {
            if (oldSeries != null)
                oldSeries.CollectionChanged -= OnSeriesListChanged;
            if (newSeries != null)
                newSeries.CollectionChanged += OnSeriesListChanged;
            WatchValues();
        }

        private void OnSeriesListChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(WatchValues));
        }

        private void OnValuesChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(InvalidateVisual));
        }

        /// <summary>Listens to the values of the current series only, then redraws.</summary>
        private void WatchValues()
        {
            foreach (IChartValues values in watched)
                values.CollectionChanged -= OnValuesChanged;
            watched.Clear();
            if (Series != null)
                watched.AddRange(Series.Where(s => s.Values != null).Select(s => s.Values));
            foreach (IChartValues values in watched)
                values.CollectionChanged += OnValuesChanged;
            InvalidateVisual();
        }

        /// <summary>
        /// LiveCharts' chart draws axes, tooltips and point markers and animates changes; this stub
        /// draws none of these. It draws only a straight polyline per series, scaled to the overall
        /// minimum and maximum, and each series title stacked at the top left.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            if (Series == null)
                return;
            List<LineSeries> series = Series.Where(s => s.Values != null).ToList();
            List<List<double>> lines = series.Select(s => s.Values.Cast<object>().Select(v => Convert.ToDouble(v)).ToList()).ToList();
            List<double> all = lines.SelectMany(l => l).ToList();
            if (all.Count == 0)
                return;
            double min = all.Min();
            double span = all.Max() > min ? all.Max() - min : 1;
            int steps = Math.Max(lines.Max(l => l.Count) - 1, 1);
            double pixelsPerDip = VisualTreeHelper.GetDpi(this).PixelsPerDip;
            for (int i = 0; i < lines.Count; i++)
            {
                Brush brush = Palette[i % Palette.Length];
                List<Point> points = lines[i].Select((v, x) => new Point(x * ActualWidth / steps, ActualHeight - (v - min) / span * ActualHeight)).ToList();
                if (points.Count > 1)
                {
                    StreamGeometry geometry = new StreamGeometry();
                    using (StreamGeometryContext context = geometry.Open())
                    {
                        context.BeginFigure(points[0], false, false);
                        context.PolyLineTo(points.Skip(1).ToList(), true, false);
                    }
                    drawingContext.DrawGeometry(null, new Pen(brush, 1.5), geometry);
                }
                FormattedText title = new FormattedText(series[i].Title ?? string.Empty, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface("Segoe UI"), 12, brush, pixelsPerDip);
                drawingContext.DrawText(title, new Point(4, 4 + 16 * i));
            }
        }
    }
}
