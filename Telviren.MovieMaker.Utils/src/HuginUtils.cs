/*
 * Drives Hugin's command-line tools to turn a folder of photos into a stitched panorama, and can
 * also write a project file from in-memory structs. whereIsHuginInstalled finds an install whose
 * bin folder holds the needed tools. createHuginProject then runs a chain of tools that each read
 * and overwrite dir\project.pto, and hands the result to createStitchBasedOnHugin for remapping
 * and blending. Every tool runs through startProgram, which blocks the caller until the process
 * exits, so each step sees the files the previous one wrote.
 */
namespace Telviren.MovieMaker.Utils
{
    using Telviren.SDK.Utils.InstalledPrograms;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Drawing;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Threading;
    using System.Windows.Forms;

    public static class HuginUtils
    {
        /// <summary>
        /// The header fixes a 4096x2048 output with v360. Then comes one i line per value of
        /// image_lines, in dictionary enumeration order, and one c line per control point.
        /// Projection is written as the enum's integer and hfov with the R format, so an 80-degree
        /// 1920x1080 RECTILINEAR image named a.jpg gives "i w1920 h1080 f0 v80 ... n"a.jpg"".
        /// Control points refer to images only by image_id, so the ids must follow that line order.
        /// Both collections must be non-null.
        /// </summary>
        public static string createPTOScript(PTO pto)
        {
            string str = "# hugin project file\r\n#hugin_ptoversion 2\r\np f2 w4096 h2048 v360  E0 R0 n\"TIFF_m c:LZW r:CROP\"\r\nm i0\r\n\r\n# image lines\r\n\r\n";
            foreach (ImageLine line in pto.image_lines.Values)
            {
                str = str + string.Format("#-hugin  cropFactor=1\r\ni w{0} h{1} f{2} v{3:R1} Ra0 Rb0 Rc0 Rd0 Re0 Eev0 Er1 Eb1 r0 p0 y0 TrX0 TrY0 TrZ0 Tpy0 Tpp0 j0 a0 b0 c0 d0 e0 g0 t0 Va1 Vb0 Vc0 Vd0 Vx0 Vy0  Vm5 n\"{4}\"\r\n", new object[] { line.size.Width, line.size.Height, Convert.ToInt32(line.projection), line.hfov, line.file_name });
            }
            str = str + "\n\n# control points\n";
            foreach (ControlPoint item in pto.control_points)
            {
                str = str + string.Format("c n{0} N{1} x{2} y{3} X{4} Y{5} t0\n", new object[] { item.image1.image_id, item.image2.image_id, item.image1.x, item.image1.y, item.image2.x, item.image2.y });
            }
            return str;
        }

        /// <summary>
        /// Returns the install folder of the first program matched by the "Hugin" search whose bin
        /// subfolder contains every one of the seven tools listed below. Returns null if no
        /// candidate qualifies or none is found.
        /// </summary>
        public static string whereIsHuginInstalled()
        {
            InstalledPrograms programs = InstalledPrograms.Instance();
            List<string> candidates = programs.Search("Hugin");
            string[] requiredTools = new string[] { "pto_gen.exe", "cpfind.exe", "cpclean.exe", "autooptimiser.exe", "pano_modify.exe", "pto2mk.exe", "make.exe" };
            foreach (string candidate in candidates)
            {
                string installDir = programs.InstallDir(candidate);
                bool complete = true;
                foreach (string tool in requiredTools)
                {
                    if (!new FileInfo(Path.Combine(installDir, "bin\\" + tool)).Exists)
                    {
                        complete = false;
                        break;
                    }
                }
                if (complete)
                {
                    return installDir;
                }
            }
            return null;
        }

        /// <summary>
        /// Does nothing when no Hugin install is found and shows a message when the project file is
        /// missing. Otherwise it starts hugin.exe with the quoted path and blocks until Hugin
        /// exits.
        /// </summary>
        public static void editHuginProjectFile(string file)
        {
            string huginDir = whereIsHuginInstalled();
            if (huginDir != null)
            {
                if (File.Exists(file))
                {
                    startProgram(huginDir + @"\bin\hugin.exe", $"\"{file}\"");
                }
                else
                {
                    MessageBox.Show("Hugin project file not found, first create one with the option \"Create Hugin Stitch\"", "Project file not found", MessageBoxButtons.OK);
                }
            }
        }

        /// <summary>
        /// A null huginDir returns null before any window opens. pto_gen builds project.pto from
        /// every *.jpg in dir, using HFOV as the field of view. Each later tool rewrites the same
        /// file in place, so order matters: control points are found and cleaned before
        /// optimisation, and pano_modify's canvas and crop feed pto2mk's makefile. The returned
        /// path is built from dir, not taken from tool output.
        /// </summary>
        public static string createHuginProject(string huginDir, string dir, int HFOV, string lensType)
        {
            if (huginDir == null)
            {
                return null;
            }
            ProgressWindow window = new ProgressWindow(false);
            window.Show();
            startProgram($"{huginDir}\\bin\\pto_gen.exe", $"-o \"{dir}\\project.pto\" \"{dir}\\*.jpg\" -f {HFOV} -p 2");
            window.Progress(10);
            startProgram($"{huginDir}\\bin\\cpfind.exe", $"-o \"{dir}\\project.pto\" --multirow --celeste \"{dir}\\project.pto\"");
            window.Progress(20);
            startProgram($"{huginDir}\\bin\\cpclean.exe", $"-o \"{dir}\\project.pto\" \"{dir}\\project.pto\"");
            window.Progress(30);
            startProgram($"{huginDir}\\bin\\linefind.exe", $"-o \"{dir}\\project.pto\" \"{dir}\\project.pto\"");
            window.Progress(40);
            startProgram($"{huginDir}\\bin\\autooptimiser.exe", $"-a -m -l -s -o \"{dir}\\project.pto\" \"{dir}\\project.pto\"");
            window.Progress(50);
            startProgram($"{huginDir}\\bin\\pano_modify.exe", $"--canvas=AUTO --crop=AUTO --fov=360x180 -o \"{dir}\\project.pto\" \"{dir}\\project.pto\"");
            window.Progress(60);
            startProgram($"{huginDir}\\bin\\pto2mk.exe", $"-o \"{dir}\\project.pto.mk\" -p \"{dir}\\prefix\" \"{dir}\\project.pto\"");
            window.Progress(70);
            startProgram($"{huginDir}\\bin\\make.exe", $"-f \"{dir}\\project.pto.mk\" all");
            window.Progress(80);
            // Inside the stitch call, an empty Size becomes --canvas=AUTO and --crop=0,0,0,0.
            createStitchBasedOnHugin(huginDir, dir, $"{dir}\\project.pto", new Size());
            window.Progress(90);
            window.CloseWindow();
            return $"{dir}\\project.pto";
        }

        /// <summary>
        /// Deletes earlier project*.tif remaps first, because enblend blends every project*.tif in imDir,
        /// and the earlier result, so a failed stitch leaves no result file.
        /// </summary>
        public static string createStitchBasedOnHugin(string huginDir, string imDir, string huginFile, Size size = new Size())
        {
            foreach (string str in Directory.GetFiles(imDir, "project*.tif"))
            {
                File.Delete(str);
            }
            // File.Delete does not throw for a missing file, so a first run with no earlier result
            // carries on.
            File.Delete($"{imDir}\\result.jpg");
            string canvas = "AUTO";
            // For example, Size(4096, 2048) gives --canvas=4096x2048 --crop=0,4096,0,2048.
            if (!size.IsEmpty)
            {
                canvas = $"{size.Width}x{size.Height}";
            }
            startProgram($"{huginDir}\\bin\\pano_modify.exe", $"--canvas={canvas} --crop=0,{size.Width},0,{size.Height} --fov=360x180 -o \"{huginFile}\" \"{huginFile}\"");
            // pto2mk always reads imDir\project.pto, not huginFile, so the makefile matches
            // pano_modify's edit only when huginFile is that same file.
            startProgram($"{huginDir}\\bin\\pto2mk.exe", $"-o \"{imDir}\\project.pto.mk\" -p \"{imDir}\\prefix\" \"{imDir}\\project.pto\"");
            startProgram($"{huginDir}\\bin\\make.exe", $"-f \"{imDir}\\project.pto.mk\" all");
            // nona writes TIFF_m remaps whose names start with the prefix project, and the enblend
            // pattern then collects them.
            startProgram($"{huginDir}\\bin\\nona.exe", $"-m TIFF_m -o \"{imDir}\\project\" \"{huginFile}\"");
            startProgram($"{huginDir}\\bin\\enblend.exe", $"-o \"{imDir}\\result.jpg\" \"{imDir}\\project*.tif\"");
            return $"{imDir}\\result.jpg";
        }

        /// <summary>
        /// Runs the same steps as the overload above, but does not delete an earlier result, and
        /// names the output after imCount and type. type is compared case-sensitively: imCount 3
        /// with "PNG" gives result3.png, while "png" or any other text gives result3.jpg.
        /// </summary>
        public static string createStitchBasedOnHugin(string huginDir, string imDir, string huginFile, int imCount, string type = "jpg", Size size = new Size())
        {
            foreach (string str in Directory.GetFiles(imDir, "project*.tif"))
            {
                File.Delete(str);
            }
            string extension = "jpg";
            if (type == "PNG")
            {
                extension = "png";
            }
            else if (type == "BMP")
            {
                extension = "bmp";
            }
            string canvas = "AUTO";
            if (!size.IsEmpty)
            {
                canvas = $"{size.Width}x{size.Height}";
            }
            startProgram($"{huginDir}\\bin\\pano_modify.exe", $"--canvas={canvas} --crop=0,{size.Width},0,{size.Height} --fov=360x180 -o \"{huginFile}\" \"{huginFile}\"");
            startProgram($"{huginDir}\\bin\\pto2mk.exe", $"-o \"{imDir}\\project.pto.mk\" -p \"{imDir}\\prefix\" \"{imDir}\\project.pto\"");
            startProgram($"{huginDir}\\bin\\make.exe", $"-f \"{imDir}\\project.pto.mk\" all");
            startProgram($"{huginDir}\\bin\\nona.exe", $"-m TIFF_m -o \"{imDir}\\project\" \"{huginFile}\"");
            startProgram($"{huginDir}\\bin\\enblend.exe", $"-o \"{imDir}\\result{imCount}.{extension}\" \"{imDir}\\project*.tif\"");
            return $"{imDir}\\result{imCount}.{extension}";
        }

        /// <summary>
        /// Runs the tool on a new thread and joins it at once, so the calling thread blocks until
        /// the process has exited.
        /// </summary>
        private static void startProgram(string program, string options)
        {
            Thread thread = new Thread(delegate() {
                work(program, options);
            });
            thread.Start();
            thread.Join();
        }

        [STAThread]
        private static void work(string program, string options)
        {
            // The path is passed as it is: without the shell, ProcessStartInfo takes a path with
            // spaces as one file, and Mono finds no file whose name starts with a quote. No console
            // window is shown.
            ProcessStartInfo startInfo = new ProcessStartInfo {
                CreateNoWindow = true,
                UseShellExecute = false,
                FileName = program,
                WindowStyle = ProcessWindowStyle.Hidden,
                Arguments = options
            };
            Process process = new Process {
                StartInfo = startInfo
            };
            process.Start();
            process.WaitForExit();
        }

        /// <summary>
        /// createPTOScript writes the integer value, not the name, into the f field of each image
        /// line, so these numbers must stay as they are.
        /// </summary>
        public enum ImageProjection
        {
            CIRCULARFISHEYE = 2,
            EQUIRECTANGULAR = 4,
            EQUISOLIDFISHEYE = 0x15,
            FISHEYETHOBY = 20,
            FULLFRAMEFISHEYE = 3,
            ORTHOGRAPHICFISHEYE = 8,
            PANORAMIC = 1,
            RECTILINEAR = 0,
            STEREOGRAPHICFISHEYE = 10
        }

        /// <summary>
        /// One image of a project: in its i line, size gives w and h, projection gives f, hfov
        /// gives v and file_name gives n.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct ImageLine
        {
            public HuginUtils.ImageProjection projection;
            public double hfov;
            public Size size;
            public string file_name;
            public ImageLine(HuginUtils.ImageProjection t_projection, double t_hfov, Size t_size, string t_file_name)
            {
                this.projection = t_projection;
                this.hfov = t_hfov;
                this.size = t_size;
                this.file_name = t_file_name;
            }
        }

        /// <summary>
        /// A pixel position in image image_id.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct ImagePoint
        {
            public int image_id;
            public int x;
            public int y;
            public ImagePoint(int t_image_id, int t_x, int t_y)
            {
                this.image_id = t_image_id;
                this.x = t_x;
                this.y = t_y;
            }
        }

        /// <summary>
        /// Two matching points in different images; createPTOScript writes image1 as n, x, y and
        /// image2 as N, X, Y.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct ControlPoint
        {
            public HuginUtils.ImagePoint image1;
            public HuginUtils.ImagePoint image2;
            public ControlPoint(HuginUtils.ImagePoint t_image1, HuginUtils.ImagePoint t_image2)
            {
                this.image1 = t_image1;
                this.image2 = t_image2;
            }
        }

        /// <summary>
        /// Input to createPTOScript, which reads only the values of image_lines and never its keys.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct PTO
        {
            public Dictionary<int, HuginUtils.ImageLine> image_lines;
            public List<HuginUtils.ControlPoint> control_points;
            public PTO(Dictionary<int, HuginUtils.ImageLine> t_image_lines, List<HuginUtils.ControlPoint> t_control_points)
            {
                this.image_lines = t_image_lines;
                this.control_points = t_control_points;
            }
        }
    }
}
