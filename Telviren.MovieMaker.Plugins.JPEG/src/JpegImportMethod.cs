/*
 * Imports folders of JPEG images as recordings. ShowInitialGUI must return true first, because it
 * fills the settings that Run reads. Run treats each subdirectory of the base directory as one
 * camera, or uses the base directory itself when it holds JPEGs directly or has no subdirectories.
 * It passes each camera's sorted images to ProcessEntry. ProcessEntry stores each JPEG as an MJPG
 * video message on a "camN" channel, timed from EXIF tags or from a start time plus one second per
 * image, and adds a GPS position when one is present. Run then uses the start time _begin and the
 * camera map _cams to write setup.hsf and build.txt, and raises ImportCompleted.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Resources;
using System.Runtime.Serialization;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Telviren.Interfaces;
using Telviren.SDK.Data.FileFormat;
using Telviren.SDK.Data.Types;
using Telviren.SDK.Decoding.Interfaces.Media;
using Telviren.SDK.Interfaces.Messages;
using Telviren.SDK.Interfaces.Messages.Coordinates;
using Telviren.SDK.Interfaces.Messages.Data;
using Telviren.SDK.Interfaces.Messages.Types;
using Telviren.SDK.Math.Camera;
using Telviren.SDK.Messages;
using Telviren.SDK.Messages.Coordinates;

namespace Telviren.MovieMaker.Plugins.JPEG
{
	public class JPEGImportMethod : IImportMethod, ILoadRecordingsAfterImport
	{
		private string _baseImageDirectory;
		private string _outputDirectory;
		private Decimal _cameraHeight;
		private string _setupFile;

		private bool _equirect;
		
		/// <summary>
		/// When more than one of these flags is on, the sources are tried in the order original,
		/// modified, GPS, and the last one found wins.
		/// </summary>
		private bool _checkOriginalDateTime;
		private bool _checkModifiedDateTime;
		private bool _checkGpsDateTime;

		/// <summary>
		/// Start time shared by Run and ProcessEntry. DateTime.MinValue means unset, and only while
		/// it is unset does Run examine an image to set it.
		/// </summary>
		private DateTime _begin;
		/// <summary>
		/// Unix epoch, used to turn image times into microsecond counts for the cycle-time
		/// coordinate.
		/// </summary>
		private readonly DateTime _epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		/// <summary>
		/// Maps camera number to channel name, e.g. 3 → "cam3". ProcessEntry fills it, and
		/// WriteCameraServerConfiguration reads it for the generated setup and for the leading
		/// channel in build.txt.
		/// </summary>
		private readonly Dictionary<int, string> _cams = new Dictionary<int, string>();

		public string Name => "Jpeg";
		
		private static readonly MessageFactory _messageFactory = new MessageFactory();
		private static readonly IRational _oneOverOneRational = _messageFactory.GetRational(1, 1);

		public event EventHandler<ImportCompletedEventArgs> ImportCompleted;
		
		/// <summary>
		/// Copies the dialog's values into the fields that Run reads. It returns false on cancel;
		/// otherwise it returns true only if the output directory exists after the creation
		/// attempt, whose exceptions are swallowed.
		/// </summary>
		public bool ShowInitialGUI()
		{
			JPEGImportSettingsDialog settings = new JPEGImportSettingsDialog();

			if (settings.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				_baseImageDirectory = settings.BaseImageDirectory;
				_outputDirectory = settings.OutputDirectory;
				_setupFile = settings.SetupFile;
				_cameraHeight = settings.CameraHeight;
				_equirect = settings.Equirect;
				_checkOriginalDateTime = settings.CheckOriginalDateTime;
				_checkModifiedDateTime = settings.CheckModifiedDateTime;
				_checkGpsDateTime = settings.CheckGPSTime;

				try
				{
					Directory.CreateDirectory(_outputDirectory);
				}
				catch (Exception e)
				{

				}

				return Directory.Exists(_outputDirectory);
			}
			else
			{
				return false;
			}
		}
		
		/// <summary>
		/// EXIF tag ids passed to Image.GetPropertyItem. The GPS ids start at zero because EXIF
		/// numbers them within their own GPS directory.
		/// </summary>
		private static int EXIF_TAG_DATE_TIME_ORIGINAL = 0x9003;
		private static int EXIF_TAG_SUB_SEC_TIME_ORIGINAL = 0x9291;
		private static int EXIF_TAG_DATE_TIME = 0x0132;
		private static int EXIF_TAG_SUB_SEC_TIME = 0x9290;

		private static int EXIF_TAG_GPS_VERSION_ID = 0x0000;
		private static int EXIF_TAG_GPS_LATITUDE_REF = 0x0001;
		private static int EXIF_TAG_GPS_LATITUDE = 0x0002;
		private static int EXIF_TAG_GPS_LONGITUDE_REF = 0x0003;
		private static int EXIF_TAG_GPS_LONGITUDE = 0x0004;
		private static int EXIF_TAG_GPS_ALTITUDE_REF = 0x0005;
		private static int EXIF_TAG_GPS_ALTITUDE = 0x0006;
		private static int EXIF_TAG_GPS_TIME_STAMP = 0x0007;
		private static int EXIF_TAG_GPS_SATELLITES = 0x0008;
		private static int EXIF_TAG_GPS_STATUS = 0x0009;
		private static int EXIF_TAG_GPS_MEASURE_MODE = 0x000A;
		private static int EXIF_TAG_GPS_DOP = 0x000B;
		private static int EXIF_TAG_GPS_SPEED_REF = 0x000C;
		private static int EXIF_TAG_GPS_SPEED = 0x000D;
		private static int EXIF_TAG_GPS_TRACK_REF = 0x000E;
		private static int EXIF_TAG_GPS_TRACK = 0x000F;
		private static int EXIF_TAG_GPS_IMG_DIRECTION_REF = 0x0010;
		private static int EXIF_TAG_GPS_IMG_DIRECTION = 0x0011;
		private static int EXIF_TAG_GPS_MAP_DATUM = 0x0012;
		private static int EXIF_TAG_GPS_DEST_LATITUDE_REF = 0x0013;
		private static int EXIF_TAG_GPS_DEST_LATITUDE = 0x0014;
		private static int EXIF_TAG_GPS_DEST_LONGITUDE_REF = 0x0015;
		private static int EXIF_TAG_GPS_DEST_LONGITUDE = 0x0016;
		private static int EXIF_TAG_GPS_DEST_BEARING_REF = 0x0017;
		private static int EXIF_TAG_GPS_DEST_BEARING = 0x0018;
		private static int EXIF_TAG_GPS_DEST_DISTANCE_REF = 0x0019;
		private static int EXIF_TAG_GPS_DEST_DISTANCE = 0x001A;
		private static int EXIF_TAG_GPS_PROCESSING_METHOD = 0x001B;
		private static int EXIF_TAG_GPS_AREA_INFORMATION = 0x001C;
		private static int EXIF_TAG_GPS_DATE_STAMP = 0x001D;
		private static int EXIF_TAG_GPS_DIFFERENTIAL = 0x001E;
		private static int EXIF_TAG_GPS_H_POSITIONING_ERROR = 0x001F;

		public void Run(IImportMethodContext context)
		{
			int progress = 0;

			string telvirenDirectory = "";
			string recordingname = "";

			#region Camera Directories

			// Lists only the top-level JPEGs, matched by a case-insensitive .jpg or .jpeg
			// extension, to decide how the folders are laid out.
			IEnumerable<string> all_file_paths = Directory.EnumerateFiles(_baseImageDirectory, "*.*", SearchOption.TopDirectoryOnly).Where(s => s.ToLowerInvariant().EndsWith(".jpeg") || s.ToLowerInvariant().EndsWith(".jpg")).OrderBy(f => f);
			List<string> camera_directories = new List<string>(Directory.EnumerateDirectories(_baseImageDirectory));

			// Falls back to a single camera at the base directory when it has no subdirectories or
			// holds JPEGs directly. The recursive search below then still picks up the
			// subdirectories' images as part of that one camera.
			if (camera_directories.Count() == 0 || all_file_paths.Count() != 0)
			{
				camera_directories = new List<string> { _baseImageDirectory };
			}

			#endregion

			bool has_stamp = false;

			foreach (string camera_directory in camera_directories)
			{
				// The search is recursive, so nested folders inside a camera directory belong to
				// that camera. An empty directory ends the whole import here, with no
				// configuration written and no ImportCompleted event.
				all_file_paths = Directory.EnumerateFiles(camera_directory, "*.*", SearchOption.AllDirectories).Where(s => s.ToLowerInvariant().EndsWith(".jpeg") || s.ToLowerInvariant().EndsWith(".jpg")).OrderBy(f => f);
				if (all_file_paths.Count() == 0)
				{
					MessageBox.Show("No files found!");
					return;
				}
				all_file_paths = NaturalSort(all_file_paths);

				// _begin falls back to the first image's last write time. has_stamp becomes true
				// only if an enabled EXIF source yields a time for that image.
				if (_begin == DateTime.MinValue)
				{
					string first = all_file_paths.First();
					_begin = new FileInfo(all_file_paths.First()).LastWriteTime;

					try
					{
						byte[] fileData = File.ReadAllBytes(first);
						using (MemoryStream ms = new MemoryStream(fileData))
						{
							// Read from the file: Mono's GDI+ keeps no EXIF properties of an image
							// read from a stream.
							using (Bitmap imgBmp = new Bitmap(first))
							{
								if (_checkOriginalDateTime)
								{
									DateTime? dt = GetTime(imgBmp, EXIF_TAG_DATE_TIME_ORIGINAL, EXIF_TAG_SUB_SEC_TIME_ORIGINAL);
									if (dt.HasValue)
									{
										_begin = dt.Value;
										has_stamp = true;
									}
								}
								
								if (_checkModifiedDateTime)
								{
									DateTime? dt = GetTime(imgBmp, EXIF_TAG_DATE_TIME, EXIF_TAG_SUB_SEC_TIME);
									if (dt.HasValue)
									{
										_begin = dt.Value;
										has_stamp = true;
									}
								}

								if (_checkGpsDateTime)
								{
									DateTime? dt = GetGpsTime(imgBmp);
									if (dt.HasValue)
									{
										_begin = dt.Value;
										has_stamp = true;
									}
								}
							}
						}
					}
					catch (Exception e)
					{
						// no time stamp found
					}
				}

				ulong count = 0;
				int number_of_paths = all_file_paths.Count();

				if (number_of_paths > 0)
				{
					// Each camera directory gets its own RecordingWriter, and every writer is
					// given the same _begin.
					using (RecordingWriter recordingWriter = new RecordingWriter(_outputDirectory, _begin))
					{
						foreach (string imagePath in all_file_paths)
						{
							// count is the 0-based index within this directory, so the fallback
							// time of the third image is _begin + 2 s.
							ProcessEntry(recordingWriter, imagePath, count++, has_stamp, camera_directories.Count() > 0);
							
							// progress runs across all directories, while the divisor is this
							// directory's image count times the directory count. For example, two
							// folders of 50 images give 25% after the 25th image.
							context.ReportProgress((int)Math.Round(100.0 * (++progress / (double)(number_of_paths * camera_directories.Count()))));
						}

						recordingname = recordingWriter.RecordingName;
						telvirenDirectory = Path.Combine(recordingWriter.ParentDirectory, recordingWriter.RecordingName);
					}
				}
			}

			// telvirenDirectory is the recording folder of the last directory written.
			WriteCameraServerConfiguration(telvirenDirectory, has_stamp);

			// Reports a single folder, built from the output directory and the name of the last
			// recording written.
			OnImportCompleted(new List<DirectoryInfo> { new DirectoryInfo(Path.Combine(_outputDirectory, recordingname)) });
		}

		/// <summary>
		/// Builds one message per image and writes it on its camera's channel. Any exception, such
		/// as an unreadable image, is printed to the console and the image is skipped, so Run keeps
		/// going.
		/// </summary>
		private void ProcessEntry(RecordingWriter recordingWriter, string imagePath, ulong count, bool has_stamp, bool multiple_dirs)
		{
			if (!File.Exists(imagePath))
				return;

			try
			{
				int cam = 0;

				string parent_directory = new FileInfo(imagePath).Directory.Name;
				
				if (multiple_dirs)
				{
					// The first run of digits in the parent folder's name is the camera number,
					// e.g. "Camera03" → 3. A name with no digits leaves 0.
					int.TryParse(Regex.Match(parent_directory, @"[0-9]+").Value, out cam);
				}

				// Folders without a number, and any folder numbered 0, map to cam1 and so share
				// one channel.
				if (cam == 0)
				{
					cam = 1;
				}

				string channel = $"cam{cam}";

				// Assigning the same key for every image of a camera keeps one entry per camera.
				_cams[cam] = channel;

				byte[] data = File.ReadAllBytes(imagePath);
				using (MemoryStream memoryStream = new MemoryStream(data))
				{
					using (Bitmap imgBmp = new Bitmap(imagePath))
					{
						// The JPEG bytes are stored unchanged as an MJPG frame, sized to the
						// decoded bitmap.
						IVideoCodec codec = _messageFactory.GetVideoCodec(VideoCodecType.MJPG, PixelFormatType.YUV422P, (uint)imgBmp.Width, (uint)imgBmp.Height, (uint)imgBmp.Width, (uint)imgBmp.Height);

						IVideo video = _messageFactory.GetVideo(channel, data, _oneOverOneRational, true, codec);

						IMessage message = _messageFactory.GetMessage(channel);

						// Fallback time when no enabled EXIF source is found. The checks below
						// override it in the same order as in Run.
						var time = _begin.AddSeconds(count);

						if (_checkOriginalDateTime)
						{
							DateTime? dt = GetTime(imgBmp, EXIF_TAG_DATE_TIME_ORIGINAL, EXIF_TAG_SUB_SEC_TIME_ORIGINAL);
							if (dt.HasValue)
							{
								time = dt.Value;
							}
						}

						if (_checkModifiedDateTime)
						{
							DateTime? dt = GetTime(imgBmp, EXIF_TAG_DATE_TIME, EXIF_TAG_SUB_SEC_TIME);
							if (dt.HasValue)
							{
								time = dt.Value;
							}
						}

						if (_checkGpsDateTime)
						{
							DateTime? dt = GetGpsTime(imgBmp);
							if (dt.HasValue)
							{
								time = dt.Value;
							}
						}

						ICoordinate utcTime = _messageFactory.GetUTCTimeCoordinate(time);

						message.Coordinates.Add(utcTime);

						message.Data.Add(video);

						// Cycle and trigger coordinates are added whenever the image that set
						// _begin had an EXIF time, even if this image has none.
						if (has_stamp)
						{
							// Microseconds since the Unix epoch: 1.5 s after the epoch is 1500 ms
							// → 1,500,000.
							ulong microsecondsSinceEpoch = (ulong)((time - _epoch).TotalMilliseconds * 1000.0);

							ICoordinate cycleTime = _messageFactory.GetCycleTimeCoordinate(false, microsecondsSinceEpoch, 128000000UL);
							// The trigger counter is the image index within its directory, so it
							// restarts at 0 in each camera folder.
							ICoordinate triggerTime = _messageFactory.GetTriggerTimeCoordinate(false, count);

							_messageFactory.AddCoordinateToData(video, triggerTime);
							_messageFactory.AddCoordinateToData(video, utcTime);
							
							message.Coordinates.Add(cycleTime);
						}

						double? latitude = GetLatitude(imgBmp);
						double? longitude = GetLongitude(imgBmp);
						double? altitude = GetAltitude(imgBmp);

						// A position is added only when all three values parse, so an image with
						// latitude and longitude but no altitude gets none.
						if (latitude.HasValue && longitude.HasValue && altitude.HasValue)
						{
							GeoGraphicCoordinateSimple geoGraphicCoordinateSimple = new GeoGraphicCoordinateSimple(false, latitude.Value, longitude.Value, altitude.Value);
							message.Coordinates.Add(geoGraphicCoordinateSimple);
						}

						recordingWriter.Write(channel, message);
					}
				}
			}
			catch (Exception e)
			{
				Console.WriteLine(e.Message);
			}
		}

		/// <summary>
		/// Pads every digit run on the left with spaces, and every non-digit run with U+FFFF, to
		/// the longest input's length, then orders by these padded keys so that numbers line up at
		/// the same width. The input must not be empty, because Max throws on an empty sequence;
		/// Run calls this only after checking the count.
		/// </summary>
		public static IEnumerable<string> NaturalSort(IEnumerable<string> list)
		{
			int maxLen = list.Select(s => s.Length).Max();

			Func<string, char> PaddingChar = s => char.IsDigit(s[0]) ? ' ' : (char)0xffff;

			return list
				   .Select(s => new
				   {
					   OrgStr = s,
					   SortStr = Regex.Replace(s, @"(\d+)|(\D+)", m => m.Value.PadLeft(maxLen, PaddingChar(m.Value)))
				   })
				   .OrderBy(x => x.SortStr)
				   .Select(x => x.OrgStr);
		}

		/// <summary>
		/// Returns null when either tag is missing or malformed, because GetPropertyItem or the
		/// conversion then throws. GetLongitude works the same way with the longitude tags.
		/// </summary>
		public double? GetLatitude(Image targetImg)
		{
			try
			{
				PropertyItem propItemRef = targetImg.GetPropertyItem(EXIF_TAG_GPS_LATITUDE_REF);
				PropertyItem propItem = targetImg.GetPropertyItem(EXIF_TAG_GPS_LATITUDE);
				return ExifGpsToDouble(propItemRef, propItem);
			}
			catch (Exception)
			{
				return null;
			}
		}
		
		public double? GetLongitude(Image targetImg)
		{
			try
			{
				PropertyItem propItemRef = targetImg.GetPropertyItem(EXIF_TAG_GPS_LONGITUDE_REF);
				PropertyItem propItem = targetImg.GetPropertyItem(EXIF_TAG_GPS_LONGITUDE);
				return ExifGpsToDouble(propItemRef, propItem);
			}
			catch (Exception)
			{
				return null;
			}
		}
		
		/// <summary>
		/// A missing altitude reference tag defaults to a one-byte 0, meaning not negated.
		/// PropertyItem has no public constructor, so an uninitialized instance is filled in by
		/// hand. A missing altitude value still yields null.
		/// </summary>
		public double? GetAltitude(Image targetImg)
		{
			try
			{
				PropertyItem propItemRef = (PropertyItem)FormatterServices.GetUninitializedObject(typeof(PropertyItem));
				propItemRef.Id = EXIF_TAG_GPS_ALTITUDE_REF;
				propItemRef.Type = 1;
				propItemRef.Value = new byte[] { 0 };
				propItemRef.Len = propItemRef.Value.Length;
				if (targetImg.PropertyIdList.Contains(EXIF_TAG_GPS_ALTITUDE_REF))
				{
					propItemRef = targetImg.GetPropertyItem(EXIF_TAG_GPS_ALTITUDE_REF);
				}

				PropertyItem propItemBaseValue = targetImg.GetPropertyItem(EXIF_TAG_GPS_ALTITUDE);
				return ExifAltToDouble(propItemRef, propItemBaseValue);
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// A missing sub-second tag throws (ArgumentException, or Exception under Mono), so an
		/// image with a date but no sub-seconds yields null rather than a whole-second time.
		/// </summary>
		public DateTime? GetTime(Image targetImg, int exifTagDateTime, int exifTagSubSec)
		{
			try
			{
				PropertyItem propItemDateTime = targetImg.GetPropertyItem(exifTagDateTime);
				PropertyItem propItemSubSecTime = targetImg.GetPropertyItem(exifTagSubSec);

				// Both tags are NUL-terminated ASCII and the trailing NULs are trimmed. The
				// sub-second digits become a fraction: "123" → "0.123" → 123 ms, and "5" → 500 ms.
				string timestamp = Encoding.ASCII.GetString(propItemDateTime.Value).Trim('\0');
				string fraction = "0." + Encoding.ASCII.GetString(propItemSubSecTime.Value).Trim('\0');

				int milli = 0;
				double parsedDouble;
				// A fraction below 1 casts to 0, so the next step scales it to milliseconds. A
				// failed parse leaves both values at 0.
				if (double.TryParse(fraction, NumberStyles.Float, CultureInfo.InvariantCulture, out parsedDouble))
					milli = (int)parsedDouble;
				if (milli == 0)
					milli = (int)(parsedDouble * 1000);

				const string format = "yyyy:MM:dd HH:mm:ss";
				DateTime date;
				// Only the first 19 characters, the length of the format, are parsed, so trailing
				// text is ignored. A shorter string throws in Substring and yields null. The
				// result is taken as local time.
				if (!DateTime.TryParseExact(timestamp.Substring(0, format.Length), format, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out date))
				{
					return null;
				}

				TimeSpan span = new TimeSpan(0, 0, 0, 0, milli);

				return date.Add(span);
			}
			catch (Exception)
			{
				return null;
			}
		}

		public DateTime? GetGpsTime(Image targetImg)
		{
			try
			{
				PropertyItem propItemDate = targetImg.GetPropertyItem(EXIF_TAG_GPS_DATE_STAMP);
				PropertyItem propItemTime = targetImg.GetPropertyItem(EXIF_TAG_GPS_TIME_STAMP);

				return ExifToDateTime(propItemDate, propItemTime);
			}
			catch (Exception)
			{
				return null;
			}
		}

		private double ExifGpsToDouble(PropertyItem propItemRef, PropertyItem propItem)
		{
			// Each GPS coordinate is three rationals for degrees, minutes and seconds, each made
			// of two 4-byte unsigned integers, numerator then denominator. For example, 52/1,
			// 30/1, 3600/100 → 52 + 0.5 + 0.01 = 52.51.
			double Deg = BitConverter.ToUInt32(propItem.Value, 0) / (double)BitConverter.ToUInt32(propItem.Value, 4);
			double Min = BitConverter.ToUInt32(propItem.Value, 8) / (double)BitConverter.ToUInt32(propItem.Value, 12);
			double Sec = BitConverter.ToUInt32(propItem.Value, 16) / (double)BitConverter.ToUInt32(propItem.Value, 20);

			double Value = Deg + (Min / 60D) + (Sec / 3600D);

			// Only the first byte of the reference is read. "S" or "W" makes the value negative,
			// and any other letter keeps it positive.
			string positiveNegative = Encoding.ASCII.GetString(new byte[] { propItemRef.Value[0] });

			if (positiveNegative == "S" || positiveNegative == "W")
			{
				Value *= -1; // when S or W multiply by -1
			}

			return Value;
		}
		
		private double ExifAltToDouble(PropertyItem propItemRef, PropertyItem propItem)
		{
			// Altitude is a single rational, e.g. 12050/100 = 120.5. Any nonzero reference byte
			// negates it, giving -120.5.
			double value = BitConverter.ToUInt32(propItem.Value, 0) / (double)BitConverter.ToUInt32(propItem.Value, 4);
			bool minus = BitConverter.ToBoolean(propItemRef.Value, 0);
			if (minus)
			{
				value *= -1D;
			}

			return value;
		}

		private DateTime? ExifToDateTime(PropertyItem propItemDate, PropertyItem propItemTime)
		{
			string timestamp = Encoding.ASCII.GetString(propItemDate.Value);

			// The GPS time stamp is three rationals. For example, 14/1, 5/1, 3050/100 give
			// 14:05:30, with 500 ms taken from the fraction of the seconds.
			double Hour = BitConverter.ToUInt32(propItemTime.Value, 0) / (double)BitConverter.ToUInt32(propItemTime.Value, 4);
			double Min = BitConverter.ToUInt32(propItemTime.Value, 8) / (double)BitConverter.ToUInt32(propItemTime.Value, 12);
			double Sec = BitConverter.ToUInt32(propItemTime.Value, 16) / (double)BitConverter.ToUInt32(propItemTime.Value, 20);

			int iHour = (int)Hour;
			int iMin = (int)Min;
			int iSec = (int)Sec;

			int milliseconds = (int)((Sec - iSec) * 1000); // should get milli seconds

			const string format = "yyyy:MM:dd";
			DateTime date;
			// GPS date and time are UTC. Only the date part is parsed, kept in UTC so that it stays
			// the same day, and the hour, minute and second rationals are added on top of it.
			if (!DateTime.TryParseExact(timestamp.Substring(0, format.Length), format, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out date))
			{
				return null;
			}

			TimeSpan span = new TimeSpan(0, iHour, iMin, iSec, milliseconds);
			
			return date.Date.Add(span);
		}
		
		/// <summary>
		/// Writes setup.hsf into the recording folder: an existing setup file is copied, and
		/// otherwise one is generated, either equirectangular or from the cameras collected in
		/// _cams. Errors are shown in a message box and not rethrown.
		/// </summary>
		private void WriteCameraServerConfiguration(string path, bool has_stamp)
		{
			try
			{
				if (!String.IsNullOrEmpty(_setupFile) && File.Exists(_setupFile))
				{
					File.Copy(_setupFile, Path.Combine(path, "setup.hsf"));
				}
				else
				{
					CameraServerConfiguration cameraServerConfiguration =
						_equirect ?
						CameraServerConfigurationFactory.CreateEquirectangularCameraServerConfiguration() :
						CameraServerConfigurationFactory.CreateCameraServerConfiguration("JPEGimporter", _cams, false);

					CameraServerConfiguration.Save(
						cameraServerConfiguration,
						path,
						"setup.hsf"
					);
				}

				// build.txt is written only when the image that set _begin had an EXIF time. Its
				// leading sequence is the channel of the first entry that _cams yields.
				if (has_stamp)
				{
					string[] lines =
					{
						"verbose",
						"buildingtype DEVICE_SEQUENCE",
						"sequence-leading " + _cams.FirstOrDefault().Value,
						"reporting"
					};
					File.WriteAllLines(Path.Combine(path, "build.txt"), lines);
				}
			}
			catch (Exception e)
			{
				MessageBox.Show(e.ToString());
			}
		}
		
		private void OnImportCompleted(List<DirectoryInfo> recordings)
		{
			ImportCompletedEventArgs eventArgs = new ImportCompletedEventArgs(recordings);

			// The null check makes raising the event do nothing when no handler is subscribed.
			if (ImportCompleted != null)
				ImportCompleted.Invoke(this, eventArgs);
		}
	}
}
