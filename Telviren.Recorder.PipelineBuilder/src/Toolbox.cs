/*
 * An ItemsControl for the palette that wraps each item in a ToolboxItem container, unless the item
 * already is a ToolboxItem.
 */
using System.Windows;
using System.Windows.Controls;

namespace Telviren.Recorder.PipelineBuilder
{
	public class Toolbox : ItemsControl
	{
		public Size ItemSize { get { return itemSize; } set { itemSize = value; } }

		Size itemSize = new Size( 50, 50 );

		protected override DependencyObject GetContainerForItemOverride()
		{
			return new ToolboxItem();
		}

		protected override bool IsItemItsOwnContainerOverride( object item )
		{
			return item is ToolboxItem;
		}
	}
}
