/*
 * Generic base for settings editor user controls that turns the untyped ISettingsEditor calls into
 * typed page methods. UpdateGUI and PersistControlValues cast the given page to TPage and pass it
 * to abstract methods that a subclass implements, so a page of any other type makes the cast throw
 * InvalidCastException.
 */
using System.Windows.Forms;
using Telviren.Recorder.Frontend.Interfaces;

namespace Telviren.Recorder.Frontend.Core.Configuration
{
    public abstract class SettingsEditorBase<TPage> : UserControl, ISettingsEditor<TPage>
        where TPage : ISettingsPage, new()
    {
        public virtual Control EditorControl { get { return this; } }

        public void UpdateGUI(ISettingsPage settings)
        {
            UpdateGUIFromPage((TPage)settings);
        }

        public void PersistControlValues(ISettingsPage settings)
        {
            PersistControlValuesToPage((TPage)settings);
        }

        protected abstract void UpdateGUIFromPage(TPage page);
        protected abstract void PersistControlValuesToPage(TPage page);
    }
}
