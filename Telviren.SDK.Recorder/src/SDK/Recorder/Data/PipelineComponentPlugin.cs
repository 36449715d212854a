/*
 * Wraps a component plug-in message from the recorder. It copies the name, the receive and send
 * flags and the icon bytes once, and turns each supported property into a Property. The icon is
 * turned into a WPF BitmapImage only when Image is read.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Media.Imaging;
using Telviren.SDK.Recorder.Interfaces;
using Messages = Telviren.Recorder.ControlMessages;

namespace Telviren.SDK.Recorder.Data
{
	/// <summary>
	/// A pipeline component plug-in of the recorder, as ListPipelineComponents reports it.
	/// </summary>
	public class PipelineComponentPlugin : IPipelineComponentPlugin
	{
		private readonly byte[] _image;

		public string Name { get; private set; }

		public string DisplayName { get; private set; }

		public bool IsReceiving { get; private set; }

		public bool IsSending { get; private set; }

		public List<IProperty> Properties { get; private set; }

		public byte[] ImageData { get { return _image; } }

		/// <summary>The plug-in's icon (for WPF), or null when the recorder sent none.</summary>
		public BitmapImage Image
		{
			get
			{
				if (_image == null)
				{
					return null;
				}
				// Each read of Image decodes a new bitmap from the bytes, so a caller that reads
				// it often should keep the result.
				var image = new BitmapImage();
				image.BeginInit();
				// OnLoad makes the bitmap decode the whole stream during EndInit rather than later
				// on first use.
				image.CacheOption = BitmapCacheOption.OnLoad;
				image.StreamSource = new MemoryStream(_image);
				image.EndInit();
				return image;
			}
		}

		public PipelineComponentPlugin(Messages.PipelineComponentPlugin message)
		{
			Name = message.Name;
			DisplayName = message.DisplayName;
			IsReceiving = message.IsReceiving;
			IsSending = message.IsSending;
			_image = message.Image;
			// Unlike GrabberPlugin, no suggestion callback is passed here.
			Properties = message.SupportedProperties.Select(x => (IProperty)new Property(x)).ToList();
		}

		public override string ToString()
		{
			return DisplayName;
		}
	}
}
