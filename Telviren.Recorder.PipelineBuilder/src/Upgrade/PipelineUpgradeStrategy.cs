/*
 * Upgrade strategies rewrite a component's stored property list in place. They are exported
 * through MEF as IPipelineUpgradeStrategy, and the base TransformProperties leaves the list
 * unchanged.
 */
using Telviren.Recorder.ControlMessages;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;

namespace Telviren.Recorder.PipelineBuilder.Upgrade
{
	abstract class PipelineUpgradeStrategy: IPipelineUpgradeStrategy
	{
		public virtual void TransformProperties( string componentName, List<Property> properties )
		{
		}
		protected static Property BuildProperty( string name , string value)
		{
			var property = new Property() { Key = name };
			property.Values.Add( new PropertyValue() { StringValue = value } );
			return property;
		}
	}

    [Export(typeof(IPipelineUpgradeStrategy))]
    class ZeroMQTransportUpgradeStrategy: PipelineUpgradeStrategy
	{
		public override void TransformProperties( string componentName, List<Property> properties )
		{
			if ( componentName == "ZeroMQTransport" )
			{
				var urlProperty = properties.FirstOrDefault( x => x.Key == "Url" );
				if ( urlProperty != null && urlProperty.Values.Count == 1 )
				{
					try
					{
						var url = urlProperty.Values[0].StringValue;
						var uri = new Uri( url );
						properties.Add( BuildProperty( "Host", uri.Host ) );
						properties.Add( BuildProperty( "Protocol", uri.Scheme.ToUpperInvariant() ) );
						properties.Add( BuildProperty( "Port", uri.Port > 0 ? uri.Port.ToString( CultureInfo.InvariantCulture ) : "" ) );
					}
					catch ( UriFormatException )
					{
						// can't parse URL, do nothing.
					}
					properties.Remove( urlProperty );
				}
			}
		}
	}
}
