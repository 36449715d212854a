/*
 * Event data carrying the tab an event concerns; the tab can be replaced after construction.
 */
using Telviren.Recorder.Frontend.Interfaces;
using System;


namespace Telviren.Recorder.Frontend.Core
{
    public class TabEventArgs : EventArgs
    {
        public ITab Tab { get; set; }

        public TabEventArgs(ITab tab)
        {
            Tab = tab;
        }
    }
}
