/*
 * Represents one property's value across several grabbers: either a single shared Value or an
 * Indeterminate marker when the grabbers differ. Equality, hashing and both operators compare the
 * Indeterminate flag and the Value together.
 */
#region Using Directives

using System;

#endregion Using Directives

namespace Telviren.Recorder.Frontend.Tabs.Grabbers
{
	internal class PropertyValue : IEquatable<PropertyValue>
	{
		#region Properties

		public bool Indeterminate { get; set; }
		public object Value { get; set; }

		#endregion Properties

		#region Constructors

		public PropertyValue(object value)
		{
			this.Indeterminate = false;
			this.Value = value;
		}

		/// <summary>
		/// Builds the indeterminate state, whose Value is always null.
		/// </summary>
		public PropertyValue()
		{
			this.Indeterminate = true;
			this.Value = null;
		}

		#endregion Constructors

		#region Methods

		public override string ToString()
		{
			return this.Indeterminate ? "<Indeterminate>" : this.Value?.ToString();
		}

		/// <summary>
		/// A null Value adds nothing to the hash, which matches Equals treating two null values as
		/// equal.
		/// </summary>
		public override int GetHashCode()
		{
			int result = 17;
			result = (result * 486187739) + this.Indeterminate.GetHashCode();

			if (this.Value != null)
			{
				result = (result * 486187739) + this.Value.GetHashCode();
			}

			return result;
		}

		public bool Equals(PropertyValue other)
		{
			if (other == null)
			{
				return false;
			}

			return other.Indeterminate == this.Indeterminate &&
				Object.Equals(other.Value, this.Value);
		}

		public override bool Equals(object obj)
		{
			return this.Equals(obj as PropertyValue);
		}

		/// <summary>
		/// The reference check covers two nulls, and any remaining null operand means the two are
		/// unequal.
		/// </summary>
		public static bool operator ==(PropertyValue lhs, PropertyValue rhs)
		{
			if (Object.ReferenceEquals(lhs, rhs))
			{
				return true;
			}
			if ((object)lhs == null || (object)rhs == null)
			{
				return false;
			}

			return lhs.Equals(rhs);
		}

		public static bool operator !=(PropertyValue lhs, PropertyValue rhs)
		{
			return !(lhs == rhs);
		}

		#endregion Methods
	}
}
