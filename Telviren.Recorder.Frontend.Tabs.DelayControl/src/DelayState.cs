/*
 * Holds one delay component's name, group number and delay; ToString gives the name, which the row
 * labels show.
 */
namespace Telviren.Recorder.Frontend.Tabs.DelayControl
{
    public class DelayState
    {
        public string ComponentName { get; set; }
        public int Group { get; set; }
        public int Delay { get; set; }
        public override string ToString() => ComponentName;
    }
}
