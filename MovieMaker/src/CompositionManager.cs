using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Windows.Forms;

namespace MovieMaker
{
    /// <summary>
    /// Provides the programm with the MEF functionallity of loading Interface dependant DLLs
    /// http://msdn.microsoft.com/en-us/magazine/ee291628.aspx
    /// </summary>
    internal class CompositionManager : Telviren.Interfaces.ICompositionManager
    {
        #region Members

        private static readonly CompositionManager _instance;
        private CompositionContainer _compositionContainer;

        #endregion


        #region Construction

        /// <summary>
        /// Initializes the <see cref="CompositionManager"/> class.
        /// </summary>
        static CompositionManager()
        {
            // Created once when the class is first used; all callers share this instance.
            _instance = new CompositionManager();
        }

        #endregion


        #region Properties

        /// <summary>
        /// Gets an instance of the <see cref="CompositionManager"/>.
        /// </summary>
        public static CompositionManager Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Gets the current <see cref="CompositionContainer"/>.
        /// </summary>
        private CompositionContainer CompositionContainer
        {
            get
            {
                // Locking on the single instance makes the lazy creation run once even with
                // concurrent callers.
                lock (_instance)
                {
                    if (_compositionContainer == null)
                    {
                        // Plug-ins are discovered in the folder of the executing assembly, not the
                        // working directory.
                        string path = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                        DirectoryCatalog dynamicCatalog = new DirectoryCatalog(path);
                        // This assembly's own exports are included alongside every DLL found in
                        // that folder.
                        AggregateCatalog catalog = new AggregateCatalog(
                           new AssemblyCatalog(typeof(CompositionManager).Assembly),
                            dynamicCatalog
                          );

                        // The second argument makes the container thread-safe, matching the locked
                        // access above.
                        _compositionContainer = new CompositionContainer(catalog, true);
                    }
                    return _compositionContainer;
                }
            }
        }

        #endregion


        #region Construction

        /// <summary>
        /// Constructor.
        /// </summary>
        private CompositionManager()
        {
        }

        #endregion


        #region Implementations

        /// <summary>
        /// Searches for class definitions with an Export Attribute in unknown DLL files of the current
        /// assembly directory.
        /// </summary>
        /// <param name="parts">Reference to the current instance.</param>
        public void ComposeParts(params object[] parts)
        {
            // The whole parts array is composed on every pass, so each part is composed once per
            // element and repeat composition raises ChangeRejectedException, which is ignored
            // below.
            foreach (object part in parts)
            {
                try
                {
                    AttributedModelServices.ComposeParts(this.CompositionContainer, parts);
                }
                catch (ChangeRejectedException)
                {
                    // Ignore this exception purposely because it occurs
                    // when the same part is added more than once.
                }
                catch (System.ComponentModel.Composition.CompositionException exc)
                {
                    // Errors are reported in a message box and not rethrown, so callers continue
                    // with whatever imports succeeded.
                    MessageBox.Show("Composition error: " + exc.ToString());
                }
                catch (System.Reflection.ReflectionTypeLoadException rtle)
                {
                    // http://stackoverflow.com/questions/693031/mef-importmanyattribute
                    if (rtle.LoaderExceptions != null && rtle.LoaderExceptions.Any())
                    {
                        // Loader exceptions carry the real cause of a type load failure, so each
                        // is shown, separated by a dashed line.
                        MessageBox.Show(string.Join(Environment.NewLine + "--------------------" + Environment.NewLine,
                            rtle.LoaderExceptions.Select(x => x.ToString())));
                    }
                    else
                    {
                        MessageBox.Show(rtle.ToString());
                    }
                }
                catch (Exception e)
                {
                    MessageBox.Show(e.ToString());
                }
            }
        }

        #endregion
    }
}
