namespace Telviren.SDK.Utils.OpenGL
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
        QUIT,
        /// <summary>
        /// Marks that windows queue (some OR-ed together) and that the loop passes over: the
        /// transformation changed, GL preparation, upload started, engine enabled and started.
        /// </summary>
        TransformationChanged = 0x100,
        PrepareForOpenGL = 0x200,
        UploadStarted = 0x400,
        EngineEnabledAndStarted = 0x800
    }
}
