/*
 * Hosts a volume renderer in an OpenGL window by forwarding the window lifecycle to a single
 * VolumeRendering instance: Init initialises it and queues the RENDER state, Render draws it, and
 * Update passes the new width and height to its Resize. Upload, Exit and every mouse handler do
 * nothing, so the window reacts to no mouse input.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Telviren.SDK.Utils.OpenGL;

namespace Telviren.SDK.Views.Window
{
    public class WindowVolumeRendering : WindowBase
    {

        VolumeRendering _volumeRendering = new VolumeRendering();

        #region Overrides of WindowBase

        protected override void Init()
        {
            _volumeRendering.Init();
            // RENDER is queued only after the volume renderer has been initialised.
            AddState(WindowGLStates.RENDER);
        }

        protected override void Render()
        {
            _volumeRendering.Render();
        }

        protected override void Update(Size size)
        {
            _volumeRendering.Resize(size.Width,size.Height);
        }

        protected override void Upload()
        {

        }

        protected override void Exit()
        {
        }

        public override void MouseLeave(object sender, EventArgs e)
        {
        }

        public override void MouseWheel(object sender, MouseEventArgs e)
        {
        }

        public override void MouseUp(object sender, MouseEventArgs e)
        {
        }

        public override void MouseDown(object sender, MouseEventArgs e)
        {
        }

        public override void MouseMove(object sender, MouseEventArgs e)
        {
        }

        #endregion


        protected override void Images()
        {
            
        }

        protected override void PreRender()
        {
            
        }
    }
}
