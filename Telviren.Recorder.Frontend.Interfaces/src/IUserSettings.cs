/*
 * Per-user control preferences for X, Y and zoom sensitivity, axis inversion and flip, persisted
 * through Save.
 */
namespace Telviren.Recorder.Frontend.Interfaces
{
	public interface IUserSettings
	{
		double SensitivityX { get; set; }
		double SensitivityY { get; set; }
		double SensitivityZoom { get; set; }
		bool InvertX { get; set; }
		bool InvertY { get; set; }
		bool Flip { get; set; }
		void Save();
	}
}
