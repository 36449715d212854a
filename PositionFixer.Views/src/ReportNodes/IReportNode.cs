/*
 * Common contract for report tree nodes: open a view and give a text summary.
 */
namespace PositionFixer.Views.ReportNodes
{
    interface IReportNode
    {
        void show();
        string summary
        {
            get;
        }
    }
}
