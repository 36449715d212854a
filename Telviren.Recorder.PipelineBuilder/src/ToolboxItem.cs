/*
 * Lets a palette entry be dragged onto the designer. The item stores where the mouse went down,
 * and a later move with the left button still held starts a copy drag. The drag payload is the Tag
 * of the Grid in the item's Content, wrapped in a typed DragObject. DragObject exposes that
 * payload untyped, together with the IDragDropSource that handles the drop.
 */
using Telviren.Recorder.PipelineBuilder.Components;
using Telviren.Recorder.PipelineBuilder.DragDrop;
using Telviren.SDK.Recorder.Data;
using Telviren.SDK.Recorder.Interfaces;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Telviren.Recorder.PipelineBuilder
{
	public class ToolboxItem : ContentControl
	{
		static ToolboxItem()
		{
			DefaultStyleKeyProperty.OverrideMetadata(
				typeof( ToolboxItem ),
				new FrameworkPropertyMetadata( typeof( ToolboxItem ) ) );
		}

		protected override void OnPreviewMouseDown( MouseButtonEventArgs e )
		{
			base.OnPreviewMouseDown( e );

			dragStartPoint = e.GetPosition( this );
		}

		protected override void OnMouseMove( MouseEventArgs e )
		{
			base.OnMouseMove( e );

			if ( e.LeftButton != MouseButtonState.Pressed )
				dragStartPoint = null;

			// Any movement while the button is pressed starts the drag, with no distance
			// threshold, and DoDragDrop does not return until the drag ends. Content that is not a
			// Grid, or a Tag of an unrecognised type, starts no drag.
			if ( dragStartPoint.HasValue )
			{
				var parent = this.Content as Grid;
				if(parent != null)
				{
					var dragObject = GetDragObject(parent.Tag);
					if( dragObject != null )
					{
						System.Windows.DragDrop.DoDragDrop( this, dragObject, DragDropEffects.Copy );
						e.Handled = true;
					}
				}
			}
		}

		/// <summary>
		/// The first matching type check wins. Only a PipelineComponentPlugin gets its drop logic
		/// from DragDropLogicProviderFactory; other sources serve as their own IDragDropSource when
		/// they implement it.
		/// </summary>
		protected DragObject GetDragObject( object content)
		{
			if ( content is GrabberPlugin )
				return new DragObject<GrabberPlugin>( (GrabberPlugin)content );
			if ( content is PipelineComponentPlugin )
				return new DragObject<PipelineComponentPlugin>( (PipelineComponentPlugin)content, DragDropLogicProviderFactory.GetDragDropLogicProvider( (PipelineComponentPlugin)content ) );
			if( content is IPipelineComponentDesignerItemFactory)
				return new DragObject<IPipelineComponentDesignerItemFactory>( (IPipelineComponentDesignerItemFactory)content );
			if ( content is IDiscoveredDevice )
                return new DragObject<IDiscoveredDevice>( (IDiscoveredDevice)content );
			return null;
		}

		Point? dragStartPoint = null;
	}

	public abstract class DragObject
	{
		public abstract object SourceObject { get; }
		public abstract Interfaces.IDragDropSource DragDropSource { get; }
	}

	public class DragObject<T>: DragObject
	{
		private readonly Interfaces.IDragDropSource _dragDropSource;
		public T Source { get; private set; }
		public override object SourceObject
		{
			get { return Source; }
		}
		public override Interfaces.IDragDropSource DragDropSource
		{
			get { return _dragDropSource; }
		}
		/// <summary>
		/// The as cast leaves DragDropSource null when the source does not implement
		/// IDragDropSource.
		/// </summary>
		public DragObject( T source ) : this( source, source as Interfaces.IDragDropSource ) { }
		public DragObject( T source, Interfaces.IDragDropSource dragDropSource )
		{
			Source = source;
			_dragDropSource = dragDropSource;
		}
	}
}
