using System.Windows;

namespace Telviren.Recorder.PipelineBuilder
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
    }
}
