using System;
using System.Collections.Generic;

namespace Telviren.Recorder.Frontend.Tabs.TransformOrientation.Views
{
    /// <summary>
    /// The editor of one transform component: shows the recorder's property values and asks for
    /// them again on RefreshClicked.
    /// </summary>
    public interface ITransformView
    {
        event EventHandler RefreshClicked;

        void UpdateValues(Dictionary<string, List<object>> values);
    }
}
