/*
 * Protobuf contract for a message with one optional MultiPolygon as field 1. Fields this type does
 * not declare are kept so they survive a read-and-write round trip.
 */
using System;
using System.ComponentModel;
using Telviren.SDK.ProtocolBuffers.Geometry;
using ProtoBuf;

namespace Telviren.SDK.ProtocolBuffers.Attributes
{
    [Serializable, ProtoContract(Name="HeatAttribute")]
    public class HeatAttribute : IExtensible
    {
        private MultiPolygon _areas;
        private IExtension extensionObject;

        /// <summary>
        /// DefaultValue(null) lets protobuf-net leave the field off the wire when no polygon is
        /// set.
        /// </summary>
        [ProtoMember(1, IsRequired = false, Name="areas", DataFormat = DataFormat.Default), DefaultValue(null)]
        public MultiPolygon areas
        {
            get { return _areas; }
            set { _areas = value; }
        }
        IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
