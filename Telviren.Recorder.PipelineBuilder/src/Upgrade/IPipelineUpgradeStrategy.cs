/*
 * Declares one operation taking a component name and a mutable List of its Property values.
 */
using Telviren.Recorder.ControlMessages;
using System.Collections.Generic;

namespace Telviren.Recorder.PipelineBuilder.Upgrade
{
    interface IPipelineUpgradeStrategy
    {
        void TransformProperties(string componentName, List<Property> properties);
    }
}
