/*
 * One-way binding converter that shows a collection as its elements' ToString values joined by a
 * comma and a space, so the elements 1, 2 and 3 become the text 1, 2, 3. ConvertBack returns null.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Telviren.Recorder.PipelineBuilder.TypeConverters
{
	[ValueConversion( typeof( IEnumerable ), typeof( string ) )]
	class CollectionValueConverter : IValueConverter
	{
		public object Convert( object value, Type targetType, object parameter, CultureInfo culture )
		{
			return string.Join( ", ", ( (IEnumerable)value ).Cast<object>().Select( x => x.ToString() ) );
		}

		public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture )
		{
			return null;
		}
	}
}
