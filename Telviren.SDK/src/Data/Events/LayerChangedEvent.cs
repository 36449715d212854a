/*
 * Settable payload naming a changed layer. The explicit backing field adds no logic, so it behaves
 * the same as an auto-property.
 */
using Telviren.SDK.Interfaces;

namespace Telviren.SDK.Data.Events
{
    public class LayerChangedEvent : ILayerChangedEvent
    {
        #region ILayerChangedEvent Members

        private ILayer _layer;
        public ILayer Layer
        {
            get
            {
                return _layer;
            }
            set
            {
                _layer = value;
            }
        }

        #endregion
    }
}
