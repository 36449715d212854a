/*
 * Declares a public MeshFormat enumeration whose only member, Asc, equals zero.
 */
using Telviren.SDK.GIS.GPS;
using Telviren.SDK.Interfaces.Signals;

public enum MeshFormat
{
    Asc = 0,
}
