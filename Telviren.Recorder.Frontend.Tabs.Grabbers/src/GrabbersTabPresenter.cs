/*
 * Drives the grabbers tab by listing grabber instances from the recorder client and showing the
 * editable properties they share. On connect it requests the plugin list and the instance list,
 * and every pipeline-state change asks for the instance list again; each reply fills the view's
 * grabber list. When the plugin list arrives, a GrabberPropertiesManager is built, and property
 * refreshes do nothing until then. Checking grabbers, applying edits or running a command property
 * fetches values for the checked grabbers, keeps the writable properties common to all their
 * plugins, merges each property's values into one shared or indeterminate value, and hands the
 * result to the view.
 */
#region Using Directives

using Telviren.Recorder.Frontend.Core;
using Telviren.Recorder.Frontend.Core.Utilities;
using Telviren.Recorder.Frontend.Interfaces;
using Telviren.SDK.Recorder.Interfaces;
using Telviren.SDK.Recorder.Networking.EventArgs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

#endregion Using Directives

namespace Telviren.Recorder.Frontend.Tabs.Grabbers
{
	public class GrabbersTabPresenter :
		Presenter<GrabbersTab>
	{
		#region Attributes

		private GrabbersTabButtonBar _buttonBar;
		/// <summary>
		/// Replaced with a new list on every plugin-list reply and used to map grabber instances to
		/// their plugins.
		/// </summary>
		private List<IGrabberPlugin> _plugins;
		/// <summary>
		/// Stays null until the first plugin-list reply, and its presence gates every property
		/// refresh.
		/// </summary>
		private GrabberPropertiesManager _propertiesManager;

		#endregion Attributes

		#region Constructors

		public GrabbersTabPresenter(
			GrabbersTab view,
			IApplication application,
			GrabbersTabButtonBar buttonBar)
			: base(view, application)
		{
			this._buttonBar = buttonBar;

			application.RecorderClient.ListGrabberInstancesCompleted +=
				new GenericEventHandler<IListGrabberInstancesCompletedEventArgs>(
					this.RecorderClient_ListGrabberInstancesCompleted);
			application.RecorderClient.Connected += this.RecorderClient_Connected;
			// A pipeline-state change triggers only a new instance-list request; the view updates
			// when that reply arrives.
			application.RecorderClient.NewPipelineState +=
				(s, a) => { this.RefreshGrabbers(); };
			application.RecorderClient.ListGrabberPluginsCompleted +=
				new GenericEventHandler<IListGrabberPluginsCompletedEventArgs>(
					this.RecorderClient_ListGrabberPluginsCompleted);

			view.CheckedGrabbersChanged += this.OnCheckedGrabbersChanged;
			view.ApplyClicked += this.OnViewApplyClicked;
			view.CommandPropertyExecuted +=
				new EventHandler<CommandPropertyExecutedEventArgs>(
					this.OnCommandPropertyExecuted);
		}

		#endregion Constructors

		#region Eventhandlers

		/// <summary>
		/// A command property is run by writing true to it on every checked grabber; the properties
		/// are then reloaded for those same grabbers.
		/// </summary>
		private void OnCommandPropertyExecuted(
			object sender,
			CommandPropertyExecutedEventArgs e)
		{
			foreach (GrabberInstance grabber in this.View.CheckedGrabbers)
			{
				this.Application.RecorderClient.SetGrabberPropertyValueAsync(
					grabber.Name,
					e.Property.Name,
					true);
			}

			this.RefreshProperties(this.View.CheckedGrabbers.ToList().AsReadOnly());
		}

		/// <summary>
		/// Every dirty value is sent to every checked grabber, skipping indeterminate entries
		/// because they carry no single value to write; two grabbers and three dirty values, one
		/// indeterminate, give four calls.
		/// </summary>
		private void OnViewApplyClicked(object sender, EventArgs e)
		{
			foreach (GrabberInstance grabber in this.View.CheckedGrabbers)
			{
				foreach (KeyValuePair<string, PropertyValue> property in this.View.DirtyValues)
				{
					if (!property.Value.Indeterminate)
					{
						this.Application.RecorderClient.SetGrabberPropertyValueAsync(
							grabber.Name,
							property.Key,
							property.Value.Value);
					}
				}
			}

			this.RefreshProperties(this.View.CheckedGrabbers.ToList().AsReadOnly());
		}

		private void RecorderClient_Connected(object sender, EventArgs e)
		{
			this.Application.RecorderClient.ListGrabberPluginsAsync(this);
			this.RefreshGrabbers();
		}

		private void RecorderClient_ListGrabberPluginsCompleted(
			object sender,
			IListGrabberPluginsCompletedEventArgs e)
		{
			// Copies the reply into a list owned by this presenter, so later reads do not
			// enumerate the event result again.
			this._plugins = e.Result.ToList();
			// A fresh manager is built from the new plugin list on every reply.
			this._propertiesManager = new GrabberPropertiesManager(
				this.Application.RecorderClient,
				this._plugins);
		}

		private void RefreshGrabbers()
		{
			this.Application.RecorderClient.ListGrabberInstancesAsync(this);
		}

		private void OnCheckedGrabbersChanged(
			object sender,
			GrabbersTab.CheckedGrabbersChangedEventArgs e)
		{
			if (this._propertiesManager != null)
			{
				this.RefreshProperties(e.CheckedGrabbers);
			}
		}

		private void RefreshProperties(
			ReadOnlyCollection<GrabberInstance> grabbers)
		{
			// Until the plugin list arrives there is no manager to query, so nothing is shown;
			// Apply and command clicks call this directly.
			if (this._propertiesManager == null)
			{
				return;
			}

			Task<GetPropertiesResult> task =
				this._propertiesManager.GetProperties(grabbers);

			// The continuation runs on a thread-pool thread, not the UI thread; the view's
			// UpdatePropertyValues moves its work to the UI thread itself.
			task
				.ContinueWith(x =>
				{
					// Result is read after the task has completed, so this does not block the
					// thread.
					this.DisplayProperties(grabbers, task.Result);
				});
		}

		/// <summary>
		/// The properties shown are the writable ones present in every matched plugin. For example,
		/// grabber A on a plugin with x and y and grabber B on a plugin with y and z show only y.
		/// Grabbers whose plugin was not found drop out of the mapping and do not narrow the set.
		/// When _plugins is null, the view is left unchanged.
		/// </summary>
		private void DisplayProperties(
			ReadOnlyCollection<GrabberInstance> grabbers,
			GetPropertiesResult getPropertiesResult)
		{
			if (this._plugins != null)
			{
				// Because it is necessary to get information about grabbers that are already running
				// before the client connects, the IGrabberInstance doesn't hold information about
				// which properties it has. This needs to be queried from the actual IGrabber instance.
				// Since the Plugin class contains the actual properties of grabber instances,
				// a mapping between plugins and grabber instances is needed. ¨

				Dictionary<GrabberInstance, IGrabberPlugin> grabbersWithPlugins =
					GrabbersTabPresenter
						.FindPluginsForGrabbers(this._plugins, grabbers);

				// When plugins and grabber instances are linked, take a union
				// of the properties of the grabbers' plugins and that set
				// should be the set of properties that the configuration
				// dialog should display.

				// Additionally, select only the properties of 'configurable' properties.

				List<IProperty> properties = grabbersWithPlugins.Values
					.SelectMany(x => x.Properties)
					.Where(x =>
						x.Availability == PropertyAvailability.ReadWrite ||
						x.Availability == PropertyAvailability.WriteOnly)
					.Distinct()
					.Where(property =>
						grabbersWithPlugins.Values.All(
							plugin =>
							plugin.Properties.Any(
								pluginProperty =>
								property.Equals(pluginProperty))))
					.ToList();

				// Each kept property is distinct under its own equality, which is what keeps the
				// dictionary inserts below from colliding.
				Dictionary<IProperty, PropertyValue> propertyValues =
					this.TransformPropertyValues(properties, getPropertiesResult);

				this.View.UpdatePropertyValues(propertyValues);
			}
		}

		/// <summary>
		/// For each property, the per-grabber values are collected and merged into one
		/// PropertyValue. A property for which no grabber returned a value makes
		/// CombinePropertyValues throw.
		/// </summary>
		private Dictionary<IProperty, PropertyValue> TransformPropertyValues(
			List<IProperty> properties,
			GetPropertiesResult getPropertiesResult)
		{
			Dictionary<IProperty, PropertyValue> result =
				new Dictionary<IProperty, PropertyValue>();

			foreach (IProperty property in properties)
			{
				Dictionary<string, object> grabberValues =
					this.DeserializePropertyValues(
						property,
						getPropertiesResult);

				PropertyValue propertyValue =
					this.CombinePropertyValues(grabberValues);

				result.Add(property, propertyValue);
			}

			return result;
		}

		/// <summary>
		/// Every value is compared with the first one using Object.Equals, so two nulls count as
		/// equal. For example, values 5 and 5 give PropertyValue(5), while 5 and 6 give an
		/// indeterminate value. An empty or null input throws.
		/// </summary>
		private PropertyValue CombinePropertyValues(Dictionary<string, object> grabberValues)
		{
			if (grabberValues == null)
			{
				throw new ArgumentNullException("grabberValues");
			}

			if (grabberValues.Count == 0)
			{
				throw new ArgumentException(
					"Cannot be empty",
					"grabberValues");
			}

			List<object> values = grabberValues.Values.ToList();

			for (int index = 1; index < values.Count; index++)
			{
				if (!Object.Equals(
					values[index],
					values[0]))
				{
					return new PropertyValue();
				}
			}

			return new PropertyValue(values[0]);
		}

		private Dictionary<string, object> DeserializePropertyValues(
			IProperty property,
			GetPropertiesResult getPropertiesResult)
		{
			Dictionary<string, object> result = new Dictionary<string, object>();
			object propertyValue = null;

			// All grabber names in the result are visited; grabbers that did not report this
			// property are left out, and a reported value may itself be null.
			foreach (string name in getPropertiesResult.GrabberNames)
			{
				if (getPropertiesResult.TryGetPropertyValue(
					name,
					property,
					out propertyValue))
				{
					result.Add(name, propertyValue);
				}
			}

			return result;
		}

		/// <summary>
		/// Each grabber is matched to the first plugin whose Name equals its GrabberPluginName;
		/// grabbers with no match are omitted from the result.
		/// </summary>
		private static Dictionary<GrabberInstance, IGrabberPlugin> FindPluginsForGrabbers(
			List<IGrabberPlugin> plugins,
			ReadOnlyCollection<GrabberInstance> grabbers)
		{
			Dictionary<GrabberInstance, IGrabberPlugin> result =
				new Dictionary<GrabberInstance, IGrabberPlugin>();

			foreach (GrabberInstance grabber in grabbers)
			{
				IGrabberPlugin plugin = plugins
					.Where(x => x.Name == grabber.GrabberPluginName)
					.FirstOrDefault();

				if (plugin != null)
				{
					result.Add(grabber, plugin);
				}
			}

			return result;
		}

		#endregion
		protected override void OnViewLoad(object sender, EventArgs e)
		{
			base.OnViewLoad(sender, e);
		}

		/// <summary>
		/// A null instance list is ignored, so the view keeps the list it already shows.
		/// </summary>
		private void RecorderClient_ListGrabberInstancesCompleted(object sender, IListGrabberInstancesCompletedEventArgs e)
		{
			if (e.GrabberInstances != null)
			{
				this.View.UpdateGrabbersList(e.GrabberInstances);
			}
		}
	}
}
