/*
 * Writes one project as a recording. Images are split into per-camera streams ordered by frame,
 * and each frame's position comes from the project's HRS text file. Each image becomes a JPEG
 * video message carrying its EXIF date and that position. A frame's GPS message is written once,
 * when any camera first reaches it, and the position is cached in _geoPos for the rest.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using Telviren.SDK.Data.FileFormat;
using Telviren.SDK.Decoding.Interfaces.Media;
using Telviren.SDK.Interfaces.Messages;
using Telviren.SDK.Messages;
using Telviren.SDK.Messages.Coordinates;

namespace Telviren.MovieMaker.Plugins.IndoorMobileMapping
{
	public class WriteJob
	{
		private readonly DirectoryInfo _destDir;
		private readonly DirectoryInfo _srcDir;
		private static readonly MessageFactory _messageFactory = new MessageFactory();
		private static readonly Telviren.SDK.Interfaces.Messages.Types.IRational _oneOverOneRational = _messageFactory.GetRational(1, 1);
		private Dictionary<int, GeoGraphicCoordinateSimple> _geoPos = new Dictionary<int, GeoGraphicCoordinateSimple>();
		private Dictionary<int, System.DateTime> _time = new Dictionary<int, System.DateTime>();
		private MobileMappingProject _project;
		private BackgroundWorker _worker;

		public WriteJob(DirectoryInfo srcDir, DirectoryInfo destDir, BackgroundWorker worker, MobileMappingProject project)
		{
			_srcDir = srcDir;
			_destDir = destDir;
			_project = project;
			_worker = worker;
		}

		public void DoWork(object sender, DoWorkEventArgs e)
		{
			var time = DateTime.Now;
			var total = (double)_project.exifs.Count();
			// With no images nothing is done, and the output folder is not created.
			if (total > .5)
			{
				var positions = BuildPositionMatrix();
				int progress = 0;
				var streams = OrderStreams();
				if (!_destDir.Exists)
					_destDir.Create();

				using (var recordingWriter = new RecordingWriter(_destDir.FullName))
				{
					foreach (var stream in streams)
					{
						foreach (var summary in stream.Value)
						{
							GeoGraphicCoordinateSimple gps = null;
							// GetPosition must run before _time is read, since it stores the
							// frame's time. A frame missing from the position file throws, which
							// ends DoWork and reaches RunWorkerCompleted as its error.
							if (!_geoPos.TryGetValue(summary.FrameNr, out gps))
							{
								gps = GetPosition(positions, summary, time);
								_geoPos.Add(summary.FrameNr, gps);
								this.WriteGPS(gps, recordingWriter, _time[summary.FrameNr]);
							}
							ProcessEntry(recordingWriter, gps, stream.Key, summary);
							progress++;
							// Progress counts images over all streams: the 50th of 200 reports 25.
							_worker.ReportProgress((int) ((progress/total)*100.0));
						}
					}
					recordingWriter.Flush();
				}
			}
		}

		public int ExifSummary2CameraId(ExifSummary es)
		{
			FileInfo fileInfo = new FileInfo(es.Url);
			// The camera id is the part of the file name before the first 'C', with leading zeros
			// removed: "003C_0001.jpg" gives 3. A name with no 'C', with 'C' first, or with a
			// non-numeric or all-zero prefix gives -1.
			var n = fileInfo.Name.IndexOf('C', 0);
			int camId = 0;
			try
			{
				if (n > 0)
				{
					if (Int32.TryParse(fileInfo.Name.Substring(0, n).TrimStart(new char[] {'0'}), out camId))
						return camId;
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex);
			}
			return -1;
		}

		/// <summary>
		/// Images with the same camera id form one stream, including the -1 group, and each stream
		/// is sorted by FrameNr.
		/// </summary>
		public Dictionary<int, List<ExifSummary>> OrderStreams()
		{
			Dictionary<int, List<ExifSummary>> dict = new Dictionary<int, List<ExifSummary>>();
			foreach (var exif in _project.exifs)
			{
				var camId = ExifSummary2CameraId(exif);
				List<ExifSummary> list = null;
				if (!dict.TryGetValue(camId, out list))
				{
					list = new List<ExifSummary>();
					dict.Add(camId, list);
				}
				list.Add(exif);
			}

			foreach (var x in dict)
				x.Value.Sort((x1, x2) => x1.FrameNr.CompareTo(x2.FrameNr));

			return dict;
		}

		private GeoGraphicCoordinateSimple Build(List<double> values, System.DateTime time)
		{
			// Only values[1], as whole milliseconds, and columns 3 and 4 of the row are used.
			// GetPosition derives the same time for _time.
			System.DateTime relTime = time + new TimeSpan(0, 0, 0, 0, (int) values[1]);
			return new GeoGraphicCoordinateSimple(true,
				relTime,
				values[3], values[4], 0, 0, 0, 0);
		}

		private Dictionary<int, List<double>> BuildPositionMatrix()
		{
			// ProjectNr 42 gives "HRS0042.TXT" in the source directory.
			string file = "HRS" + _project.ProjectNr.ToString().PadLeft(4, '0') + ".TXT";
			var dict = new Dictionary<int, List<double>>();
			FileInfo fileInfo = new FileInfo(Path.Combine(_srcDir.FullName, file));
			try
			{
				if (fileInfo.Exists)
				{
					var lines = File.ReadAllLines(fileInfo.FullName);
					foreach (var line in lines)
					{
						// An empty separator array splits on whitespace. Each row is keyed by its
						// first value cut to an int.
						var tokens = line.Split(new char[]{}, StringSplitOptions.RemoveEmptyEntries);
						// A missing file yields an empty map. A line that fails to parse, or
						// repeats a key, ends reading, and only the rows before it are kept.
						var values = tokens.Select(x => Double.Parse(x)).ToList();
						dict.Add((int)values[0], values);
					}
				}
			}
			catch (Exception ex)
			{
			}
			return dict;
		}

		private GeoGraphicCoordinateSimple GetPosition(Dictionary<int, List<double>> positions, ExifSummary img, System.DateTime time)
		{
			var rowValues = positions[img.FrameNr];
			System.DateTime relTime = time + new TimeSpan(0, 0, 0, 0, (int) rowValues[1]);
			_time.Add(img.FrameNr, relTime);
			return Build(rowValues, time);
		}

		private void ProcessEntry(RecordingWriter recordingWriter, GeoGraphicCoordinateSimple gps, int camid,
			ExifSummary summary)
		{
			Console.WriteLine(camid);
			// An image whose file is gone is skipped without a message. Read or decode errors are
			// logged and the image is skipped.
			if (File.Exists(summary.Url))
			{
				try
				{
					var name = "cam" + camid;
					var file = File.ReadAllBytes(summary.Url);
					using (var memoryStream = new MemoryStream(file))
					{
						// The bitmap is decoded only for the codec's width and height; the stored
						// frame is the original file bytes.
						using (Bitmap bitmap = new Bitmap(memoryStream))
						{
							IVideoCodec videoCodec = _messageFactory.GetVideoCodec(VideoCodecType.JPG,
								PixelFormatType.Format24bppRgb,
								(uint) bitmap.Width, (uint) bitmap.Height, (uint) bitmap.Width, (uint) bitmap.Height);
							var video = _messageFactory.GetVideo(name, file, _oneOverOneRational, true, videoCodec);
							var m = _messageFactory.GetMessage(name);
							var coordinate = _messageFactory.GetUTCTimeCoordinate(summary.Date);
							m.Coordinates.Add(coordinate);
							m.Coordinates.Add(gps);
							m.Data.Add(video);
							recordingWriter.Write(name, m);
						}
					}
				}
				catch(Exception ex)
				{
					Console.WriteLine(ex);
				}
			}
		}

		private void WriteGPS(GeoGraphicCoordinateSimple coordinate, RecordingWriter writer, System.DateTime time)
		{
			var message = _messageFactory.GetMessage("gps");
			// The GPS message is stamped with the frame's time: the job start plus its offset.
			var timeCoordinate = _messageFactory.GetUTCTimeCoordinate(time);
			message.Coordinates.Add(coordinate);
			message.Coordinates.Add(timeCoordinate);
			writer.Write("gps", message);
		}
	}
}
