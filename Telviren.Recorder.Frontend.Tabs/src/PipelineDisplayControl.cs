namespace Telviren.Recorder.Frontend.Tabs
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    using Telviren.Recorder.ControlMessages;
    using Telviren.Recorder.Frontend.Tabs.Properties;

    /// <summary>
    /// Provides a common base for displaying pipeline inputs/outputs and components
    /// </summary>
    internal abstract class PipelineDisplayControlBase : Control
    {
        /// <summary>
        /// Provides the fraction of our drawn area that the image takes vertically
        /// </summary>
        private const double ImageFraction = 0.6;

        /// <summary>
        /// The cached font used to draw the name
        /// </summary>
        private static readonly Font NameFont = new Font(FontFamily.GenericSansSerif, 10);

        /// <summary>
        /// The cached format used to draw the name
        /// </summary>
        private static readonly StringFormat NameFormat = new StringFormat
        {
            LineAlignment = StringAlignment.Center,
            Alignment = StringAlignment.Center
        };

        /// <summary>
        /// Holds the icon of our component/input/output
        /// </summary>
        private readonly Image _image;

        /// <summary>
        /// Holds our name displayed below the image
        /// </summary>
        private string _name;

        /// <summary>
        /// Holds whether this control is currently selected
        /// </summary>
        private bool _selected;
        
        /// <summary>
        /// Gets or sets a value indicating whether this display control is currently selected
        /// </summary>
        public bool Selected
        {
            get { return _selected; }
            set
            {
                // Repaints only on an actual change, so setting the same value repeatedly causes
                // no redraw.
                if (_selected != value)
                {
                    _selected = value;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PipelineDisplayControlBase"/>
        /// </summary>
        /// <param name="name">The name</param>
        /// <param name="image">The image (optional)</param>
        protected PipelineDisplayControlBase(string name, Image image)
        {
            _image = image;
            _name = name;
        }

        /// <inheritdoc />
        protected override void OnPaint(PaintEventArgs e)
        {
            // The name is wrapped to the control width and measured first; the image gets whatever
            // height the text leaves.
            var stringSize = e.Graphics.MeasureString(_name, NameFont, ClientRectangle.Width, NameFormat);
            // Clamped to zero so a name taller than the control gives an empty image area instead
            // of a negative height.
            var imageHeight = Math.Max(0, (int)(ClientRectangle.Height - stringSize.Height));
            // The image width is scaled by the same fraction as its height. For a 50x100 control
            // with 20 px of text, the height is 80, the fraction is 0.8, and the width is 40,
            // centred at x = 5.
            var imageFraction = (double)imageHeight / ClientRectangle.Height;
            var imageWidth = (int)(ClientRectangle.Width * imageFraction);

            var imageRectangle = new Rectangle((ClientRectangle.Width - imageWidth) / 2, 0, imageWidth, imageHeight);
            // A null image, which the constructor allows, falls back to the camera resource.
            e.Graphics.DrawImage(_image ?? Resources.surveillance_camera, imageRectangle);

            // The name starts directly under the image, so the text sits at the bottom.
            var nameRectangle = new RectangleF(0, imageRectangle.Bottom, ClientRectangle.Width, stringSize.Height);
            e.Graphics.DrawString(_name, NameFont, Brushes.Black, nameRectangle, NameFormat);

            if (Selected)
            {
                // Drawn after the image and text so the focus rectangle shows on top of them.
                ControlPaint.DrawFocusRectangle(e.Graphics, ClientRectangle);
            }

            // The base call raises the Paint event after the custom drawing, so handlers draw over
            // it.
            base.OnPaint(e);
        }

        /// <summary>
        /// Releases all resources used by this <see cref="T:System.Windows.Forms.Control"/>.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (BackgroundImage != null)
                {
                    // Only BackgroundImage is disposed here; the image passed to the constructor
                    // is not.
                    BackgroundImage.Dispose();
                }
            }

            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// Provides a visualization for a pipeline component
    /// </summary>
    internal class ComponentDisplayControl : PipelineDisplayControlBase
    {
        /// <summary>
        /// Gets the pipeline component coordinate the display info
        /// </summary>
        public PipelineComponentDefinition Component { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ComponentDisplayControl"/>
        /// </summary>
        /// <param name="component">The component</param>
        /// <param name="image">The image</param>
        public ComponentDisplayControl(PipelineComponentDefinition component, Image image) : base(component.Name, image)
        {
            // The base constructor has already read component.Name, so a null component throws
            // before this line.
            this.Component = component;
        }
    }

    /// <summary>
    /// Provides a visualization for a pipeline grabber
    /// </summary>
    internal class GrabberDisplayControl : PipelineDisplayControlBase
    {
        /// <summary>
        /// Gets the pipeline grabber coordinate the display info
        /// </summary>
        public GrabberDefinition Grabber { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="GrabberDisplayControl"/>
        /// </summary>
        /// <param name="grabber">The grabber</param>
        /// <param name="image">The image</param>
        public GrabberDisplayControl(GrabberDefinition grabber, Image image) : base(grabber.Name, image)
        {
            // The base constructor has already read grabber.Name, so a null grabber throws before
            // this line.
            this.Grabber = grabber;
        }
    }
}
