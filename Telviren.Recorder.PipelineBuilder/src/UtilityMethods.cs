using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Linq;

namespace Telviren.Recorder.PipelineBuilder
{
	static class UtilityMethods
	{
		/// <summary>
		/// Finds a parent of a given item on the visual tree.
		/// </summary>
		/// <typeparam name="T">The type of the queried item.</typeparam>
		/// <param name="obj">A direct or indirect child of the queried item.</param>
		/// <returns>The first parent item that matches the submitted type parameter.
		/// If not matching item can be found, a null reference is being returned.</returns>
		public static T FindAncestor<T>( this DependencyObject obj ) where T : DependencyObject
		{
			// Returns obj itself when it already matches; reaching the tree root returns null.
			if ( obj == null || obj is T )
				return (T)obj;

			return FindAncestor<T>( VisualTreeHelper.GetParent( obj ) );
		}

		/// <summary>
		/// Finds all the given children for a visual tree.
		/// </summary>
		/// <typeparam name="T">The target object type</typeparam>
		/// <param name="obj">The visual tree</param>
		/// <returns>all elements</returns>
		public static IEnumerable<T> FindDescendants<T>( this DependencyObject obj ) where T : DependencyObject
		{
			var descendants = new List<T>();

			if ( obj == null )
				return descendants;

			if ( obj is T )
				descendants.Add( (T)obj );


			// locate all descendants of desired type in visual children
			for ( int i = 0; i < VisualTreeHelper.GetChildrenCount( obj ); i++ )
			{
				descendants.AddRange( FindDescendants<T>( VisualTreeHelper.GetChild( obj, i ) ) );
			}

			return descendants;
		}

		/// <summary>
		/// Returns the first match by Name, or null when none matches.
		/// </summary>
		internal static T FindDescendant<T>( this DependencyObject obj, string name ) where T : FrameworkElement
		{
			return FindDescendants<T>( obj ).FirstOrDefault( x => x.Name == name );
		}
	}
}
