/*
 * Holds an optional struct value as a flag plus a stored value, where an empty instance is called
 * Auto. Value throws InvalidOperationException when the instance is empty. Release,
 * DebuggerDisplay, Equals and the conversion to T? all read through the virtual HasValue and
 * Value, so a subclass that overrides those changes every one of them.
 */
using System;

using System.Diagnostics;
using System.Linq;

namespace BravaRex
{
	[DebuggerDisplay("{DebuggerDisplay,nq}")]
	public class NullableValue<T> : INullable<T> where T : struct
	{
		#region Constructors and destructor

		public NullableValue()
		{
		}

		public NullableValue(T obj)
		{
			this.obj = obj;
			this.hasValue = true;
		}

		public NullableValue(T? obj)
		{
			this.obj = obj.HasValue ? obj.Value : default(T);
			this.hasValue = obj.HasValue;
		}

		internal NullableValue(NullableValue<T> obj)
		{
			this.obj = obj.HasValue ? obj.Value : default(T);
			this.hasValue = obj.HasValue;
		}

		#endregion // Constructors and destructor

		#region Static methods
		static public NullableValue<T> Auto
		{
			get
			{
				return new NullableValue<T>();
			}
		}

		#endregion // Static methods

		#region Methods

		/// <summary>
		/// Returns the value and then empties the instance; if it is already empty, Value throws,
		/// but the finally block still runs and leaves it empty.
		/// </summary>
		public T Release()
		{
			try
			{
				return this.Value;
			}
			finally
			{
				this.obj = default(T);
				this.hasValue = false;
			}
		}

		public virtual void Reset(T value)
		{
			this.obj = value;
			this.hasValue = true;
		}

		/// <summary>
		/// Clears only the flag; the old stored value stays in place, but Value refuses to return
		/// it.
		/// </summary>
		public virtual void Reset()
		{
			this.hasValue = false;
		}

		internal void op_Assign(NullableValue<T> other)
		{
			if (other.HasValue)
			{
				obj = other.Value;
			}
			else
			{
				obj = default(T);
			}
		}
		#endregion // Methods

		#region Trait Interface

		public virtual bool HasValue
		{
			get
			{
				return this.hasValue;
			}
		}

		private T obj = default(T);
		private bool hasValue = false;

		public virtual T Value
		{
			get
			{
				if (!this.HasValue)
				{
					throw new InvalidOperationException("Cannot get a value from an empty NullableValue");
				}

				return this.obj;
			}
		}

		protected string DebuggerDisplay
		{
			get
			{
				if (this.HasValue)
				{
					return this.Value.ToString();
				}

				return "Auto";
			}
		}

		#endregion // Trait Interface

		#region Object Overrides

		override public bool Equals(object other)
		{
			if (other == null)
			{
				return false;
			}

			// A non-null object of another type is not equal.
			return (this.Equals(other as NullableValue<T>));
		}

		/// <summary>
		/// Two empty instances are equal; stored values are compared only when both hold one, so
		/// stale data left by Reset() is ignored.
		/// </summary>
		public bool Equals(NullableValue<T> other)
		{
			if (other == null)
			{
				return false;
			}

			if (this.HasValue != other.HasValue)
			{
				return false;
			}

			if (this.HasValue)
			{
				System.ValueType castedOtherValue = other.Value; // Cast required for generic Value.
				if (!this.Value.Equals(castedOtherValue))
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// A null reference and an empty instance both convert to a null T?.
		/// </summary>
		public static implicit operator T?(NullableValue<T> obj)
		{
			if (obj != null && obj.HasValue)
			{
				return obj.Value;
			}

			return default(T?);
		}

		#endregion // Object Overrides
	}

}
