/*
 * Marks an element whose selected state can be read and set.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Telviren.Recorder.PipelineBuilder
{
    public interface ISelectable
    {
        bool IsSelected { get; set; }
    }
}
