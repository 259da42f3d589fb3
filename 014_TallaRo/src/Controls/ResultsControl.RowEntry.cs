using System;
using System.Diagnostics;
using TallaRo.Results;

namespace TallaRo.Controls
{
	/// <summary>
	/// Structure that contains information about data to be show in grid row.
	/// </summary>
	[DebuggerDisplay("{Name}")]
	public struct RowEntry : IEquatable<RowEntry>
	{
		/// <summary>
		/// Default value, with no observer and an empty path. The constructors refuse to build it,
		/// so it serves as the "no entry" marker.
		/// </summary>
		public static readonly RowEntry Empty = new RowEntry();

		/// <summary>
		/// Gets a value indicating whether row can be modified.
		/// </summary>
		public bool CanValidate { get; }

		/// <summary>
		/// Gets a value indicating whether row can be monitored for changes.
		/// </summary>
		public bool CanMonitor { get; }

		public PropertyPath Path { get;}

		/// <summary>
		/// Determines whether this row entry should be initially collapsed.
		/// </summary>
		public bool CollapsedByDefault { get; }

		public IObserver Observer { get; }

		public bool IsArrayElement { get { return Path.IsArrayPath; } }

		/// <summary>
		/// Gets name (for user) of the row.
		/// </summary>
		public string Name { get; }

		public bool IsEmpty { get { return Observer == null && Path.IsEmpty; } }

		public int DescendantCount { get; }

		public RowEntry(string name, IObserver observer, PropertyPath path, bool canValidate, bool canMonitor) : 
			this(name, observer, path, false, 0, canValidate, canMonitor)
		{ }

		public RowEntry(string name, IObserver observer, PropertyPath path, bool collapsedByDefault, int descendantCount, bool canValidate, bool canMonitor)
		{
			// An entry needs an observer or a non-empty path to identify what it shows.
			if (observer == null && path.IsEmpty)
				throw new ArgumentException("Row entry cannot have both nulled observer and an empty path.");

			Name = name;
			Observer = observer;
			Path = path;
			CollapsedByDefault = collapsedByDefault;
			DescendantCount = descendantCount;
			CanValidate = canValidate;
			CanMonitor = canMonitor;
		}

		public static bool operator ==(RowEntry lhs, RowEntry rhs)
		{
			return lhs.Equals(rhs);
		}

		public static bool operator !=(RowEntry lhs, RowEntry rhs)
		{
			return !lhs.Equals(rhs);
		}

		public override int GetHashCode()
		{
			// Hash uses only Path. Entries that are equal always have equal paths, so the hash
			// agrees with Equals.
			return Path.GetHashCode();
		}

		public override bool Equals(object obj)
		{
			if (obj is RowEntry)
			{
				var rhs = (RowEntry)obj;
				return Equals(rhs);
			}

			return false;
		}

		/// <summary>
		/// Equal means same Name, and either equal non-empty paths or, when both paths are empty,
		/// equal observers. When both paths are set, the observers are compared only for being null
		/// on both sides or set on both.
		/// </summary>
		public bool Equals(RowEntry rhs)
		{
			if (!string.Equals(Name, rhs.Name))
				return false;
			if ((Observer == null && rhs.Observer != null) || (Observer != null && rhs.Observer == null))
				return false;
			if (Path.IsEmpty != rhs.Path.IsEmpty)
				return false;
			if (!Path.IsEmpty)
			{
				if (!rhs.Path.IsEmpty)
					return Path.Equals(rhs.Path);
			}

			if (Observer == null)
				return rhs.Observer?.Equals(Observer) ?? true;
			else
				return Observer.Equals(rhs.Observer);
		}

		public override string ToString()
		{
			return Name;
		}
	}
}
