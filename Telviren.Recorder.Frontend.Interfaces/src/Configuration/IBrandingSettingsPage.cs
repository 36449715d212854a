/*
 * Settings page for branding values, each stored and exchanged as a plain string.
 */
namespace Telviren.Recorder.Frontend.Interfaces.Configuration
{
	public interface IBrandingSettingsPage : ISettingsPage
	{
		string BrandingApplicationIconPath { get; set; }
		string BrandingApplicationTitle { get; set; }
		string BrandingBackgroundImage { get; set; }
	}
}
