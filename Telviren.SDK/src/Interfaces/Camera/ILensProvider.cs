/*
 * Publishes batches of lens actions to subscribers through NewLensesEvent.
 */
using System.Collections.Generic;
namespace Telviren.SDK.Interfaces.Camera
{
    public delegate void NewLensesEventHandler(object sender, IEnumerable<ILens> lenses);


    public interface ILensProvider
    {
        event NewLensesEventHandler NewLensesEvent;
    }
}
