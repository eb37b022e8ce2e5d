// Stand-in for the LiveCharts and LiveCharts.Wpf packages (series and values), written from how the
// GUI's view models use them.
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using LiveCharts.Wpf;

namespace LiveCharts
{
    /// <summary>The values of one series; the chart redraws when they change.</summary>
    public interface IChartValues : IList, INotifyCollectionChanged
    {
    }

    public class ChartValues<T> : ObservableCollection<T>, IChartValues
    {
    }

    /// <summary>The lines of a chart; the chart redraws when lines are added or removed.</summary>
    public class SeriesCollection : ObservableCollection<LineSeries>
    {
    }
}

namespace LiveCharts.Wpf
{
    /// <summary>One line: its title and its values, drawn at equal steps from left to right.</summary>
    public class LineSeries
    {
        public string Title { get; set; }

        public IChartValues Values { get; set; }
    }
}
