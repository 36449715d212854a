using DotSpatial.Projections;
using System;
using System.Collections.Generic;

namespace Telviren.SDK.Projections.CRSManager
{
    /// <summary>
    /// The projection info of each EPSG code that the geographic and projected lists of Resource1
    /// name, keyed "EPSG:code". A code whose definition cannot be read is left out.
    /// </summary>
    internal sealed class InternalAuthorityCodeHandler
    {
        public static readonly InternalAuthorityCodeHandler Instance = new InternalAuthorityCodeHandler();

        internal readonly Dictionary<string, ProjectionInfo> _authorityCodeToProjectionInfo = new Dictionary<string, ProjectionInfo>();

        private InternalAuthorityCodeHandler()
        {
            foreach (string list in new[] { Resource1.gcs, Resource1.pcs })
            {
                foreach (string line in list.Split('\n'))
                {
                    int code;
                    if (!int.TryParse(line.Split(',')[0], out code))
                        continue;

                    try
                    {
                        _authorityCodeToProjectionInfo["EPSG:" + code] = ProjectionInfo.FromEpsgCode(code);
                    }
                    catch (Exception e) when (e is ArgumentException || e is NotSupportedException)
                    {
                    }
                }
            }
        }
    }
}
