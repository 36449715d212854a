namespace Telviren.SDK.Views.Window
{
    /// <summary>
    /// Steps the render thread of a GL window works through, queued one after another.
    /// </summary>
    public enum WindowGLStates
    {
        /// <summary>
        /// Nothing to do in this pass.
        /// </summary>
        SKIP,
        MAKE_CURRENT,
        INIT,
        UPDATE,
        UPLOAD,
        RENDER,
        SCREEN_SHOT,
        SCREEN_SHOTALPHA,
        IMAGES,
        OFFSCREEN_CALLBACK,
        QUIT
    }
}
