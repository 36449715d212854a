/*
 * Hosts a WindowIMU renderer inside a WinForms control. Once the control's native handle exists,
 * the window is attached to it, and resize, parent changes, orientation calls and teardown are
 * passed on to it. When a designer host is present, nothing is attached.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel.Design;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using OpenTK.Platform;
using Telviren.Recorder.Frontend.Tabs.IMU;

namespace Telviren.SDK.Examples.IMU
{
    public partial class ControlIMU : UserControl, ISupportInitialize
    {
        private WindowIMU _windowImu;

        public ControlIMU()
            : base()
        {
            InitializeComponent();

            _windowImu = new WindowIMU();
        }

        protected override void CreateHandle()
        {
            base.CreateHandle();

            if (!inDesignMode())
            {
                _windowImu.CreateHandle(this.Handle);
            }
        }

        bool inDesignMode()
        {
            // Reports design mode only when the control is sited and the site provides an
            // IDesignerHost; an unsited control counts as running.
            if (this.Site != null)
            {
                IDesignerHost d;

                d = this.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;

                if (d != null)
                {
                    return true;
                }
            }
            return false;
        }

        protected override void DestroyHandle()
        {
            // The renderer is released before the handle it draws on is destroyed.
            _windowImu.Dispose();
            base.DestroyHandle();
        }

        /// <summary>
        /// Left empty so the control draws nothing over the renderer's output.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            _windowImu.Resize(this.Size);
        }

        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            _windowImu.Update();
        }

        public void SetRollPitchYaw(double roll, double pitch, double yaw)
        {
            _windowImu.SetRollPitchYaw(roll, pitch, yaw);
        }

        #region ISupportInitialize Members

        public void BeginInit()
        {
            return;
        }

        public void EndInit()
        {
            return;
        }

        #endregion
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            // Disposed here as well as in DestroyHandle, so either path releases it.
            _windowImu.Dispose();

            base.Dispose(disposing);
        }

        internal void SetRotation(Quaterniond q)
        {
            _windowImu.SetRotation(q);
        }
    }
}
