/*
 * Draws a dashed selection rectangle over a DesignerCanvas and selects the items inside it while
 * the left button is dragged. The adorner is created with the drag start point. Each mouse move
 * with the left button down captures the mouse, updates the end point, recomputes the selection
 * and redraws. Mouse up releases capture and removes the adorner from the canvas's adorner layer,
 * which ends the gesture.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls;

namespace Telviren.Recorder.PipelineBuilder
{
	public class RubberbandAdorner : Adorner
	{
		private Point? startPoint;
		private Point? endPoint;
		private Pen rubberbandPen;

		private DesignerCanvas designerCanvas;

		public RubberbandAdorner( DesignerCanvas designerCanvas, Point? dragStartPoint )
			: base( designerCanvas )
		{
			this.designerCanvas = designerCanvas;
			this.startPoint = dragStartPoint;
			this.rubberbandPen = new Pen( Brushes.LightSlateGray, 1 );
			this.rubberbandPen.DashStyle = new DashStyle( new double[] { 2 }, 1 );
		}

		protected override void OnMouseMove( MouseEventArgs e )
		{
			if ( e.LeftButton == MouseButtonState.Pressed )
			{
				if ( !IsMouseCaptured ) this.CaptureMouse();

				endPoint = e.GetPosition( this );
				UpdateSelection();
				this.InvalidateVisual();
			}
			else
			{
				if ( IsMouseCaptured ) this.ReleaseMouseCapture();
			}

			e.Handled = true;
		}

		protected override void OnMouseUp( MouseButtonEventArgs e )
		{
			if ( IsMouseCaptured ) this.ReleaseMouseCapture();

			AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer( designerCanvas );
			if ( adornerLayer != null )
				adornerLayer.Remove( this );

			e.Handled = true;
		}

		protected override void OnRender( DrawingContext dc )
		{
			base.OnRender( dc );
			dc.DrawRectangle( Brushes.Transparent, null, new Rect( RenderSize ) );

			// without a background the OnMouseMove event would not be fired

			if ( this.startPoint.HasValue && this.endPoint.HasValue )
				dc.DrawRectangle( Brushes.Transparent, this.rubberbandPen, new Rect( this.startPoint.Value, this.endPoint.Value ) );
		}

		/// <summary>
		/// Rebuilds the selection from scratch: every previously selected item is deselected and
		/// the list cleared. Then each Control child whose bounds, mapped into canvas coordinates,
		/// lie wholly inside the rectangle is selected if it implements ISelectable. An item that
		/// is only partly covered stays unselected. startPoint must have a value here, or reading
		/// Value throws.
		/// </summary>
		private void UpdateSelection()
		{
			foreach ( ISelectable item in designerCanvas.SelectedItems )
			{
				item.IsSelected = false;
			}
			designerCanvas.SelectedItems.Clear();

			Rect rubberBand = new Rect( startPoint.Value, endPoint.Value );
			foreach ( Control item in designerCanvas.Children.OfType<Control>() )
			{
				Rect itemBounds = VisualTreeHelper.GetDescendantBounds( item );
				Rect itemRect = item.TransformToAncestor( designerCanvas ).TransformBounds( itemBounds );

				if ( rubberBand.Contains( itemRect ) )
				{
					if ( item is ISelectable )
					{
						var selectableItem = item as ISelectable;
						selectableItem.IsSelected = true;
						designerCanvas.SelectedItems.Add( selectableItem );
					}
				}
			}
		}
	}
}
