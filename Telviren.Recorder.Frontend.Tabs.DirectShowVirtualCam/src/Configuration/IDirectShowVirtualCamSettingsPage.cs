/*
 * Defines the settings contract for the virtual camera tab, a settings page exposing render mode,
 * frame rate, output size and an on/off flag. It also defines the two enums that list the frame
 * rates and output sizes a user can select.
 */
using Telviren.Recorder.Frontend.Interfaces;
using Telviren.SDK.Interfaces;
using System.Configuration;
using Telviren.Recorder.Frontend.Tabs.DirectShowVirtualCam.Configuration;

namespace Telviren.Recorder.Frontend.Tabs.DirectShowVirtualCam.Configuration
{
	public interface IDirectShowVirtualCamSettingsPage : ISettingsPage
	{
		RenderMode RenderMode { get; set; }

		VirtualCamFps Framerate { get; set; }

		VirtualCamSize Size { get; set; }

		bool Enable { get; set; }
	}
	public enum VirtualCamFps
	{
		one,
		two,
		four,
		eight,
		twelve,
		sixteen,
		twentyfour,
		twentyfive,
		thirty,
		sixty
	}
	public enum VirtualCamSize
	{
		w320xh240,
		w512xh256,
		w640xh360,
		w640xh480,
		w1024Xh512,
		w1280xh720,
		w1920xh960,
		w1920xh1080,
		w2048xh1024,
		w3840Xh1920,
		w3840Xh2160,
		w4096xh2048,
		w4096xh2160,
	}
}
