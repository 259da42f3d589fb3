/*
 * A root observer for one filter instance, with no parent, never hidden, and valid while the
 * filter instance is valid. It maps a property path to that instance's ports by name. An empty
 * path names the instance itself, and any other path resolves through GetPort. Two observers are
 * equal when they wrap the same filter instance, and the hash depends only on that instance.
 */
using System;
using System.Linq;
using WelreVio.Program;
using TallaRo.Results;

namespace TallaRo.Controls
{
	internal class FilterInstanceObserver : IObserver, IEquatable<FilterInstanceObserver>
	{
		public FilterInstance FilterInstance { get; }

		IObserver IObserver.Parent
		{
			get { return null; } 
		}

		bool IObserver.IsHidden
		{
			get { return false; }
		}

		bool IObserver.IsValid
		{
			get { return FilterInstance.IsValid; }
		}

		public FilterInstanceObserver(FilterInstance instance)
		{
			FilterInstance = instance ?? throw new ArgumentNullException("instance");
		}

		/// <summary>
		/// The first path element is the port's base name, and the remaining element names are
		/// joined into the property name. For elements "A", "B", "C" it looks for the port named
		/// "A" whose Property equals "BC". With one element, DefaultIfEmpty makes propName null, so
		/// only ports with a null Property match.
		/// </summary>
		Port GetPort(PropertyPath path)
		{
			if (path.IsEmpty)
			{
				return null;
			}
			string baseName = path.Elements.Select(e => e.PropertyName).First();
			string propName = path.Elements.Skip(1).Select(e => e.PropertyName).DefaultIfEmpty().Aggregate((n, p) => n + p);
			return FilterInstance.Ports.FirstOrDefault(p => string.Equals(p.Name, baseName) &&
				object.Equals(p.Property, propName));
		}

		public string GetName(PropertyPath path)
		{
			if (path.IsEmpty)
			{
				return FilterInstance.ShortLocationDescription;
			}
			// A path that matches no port returns null rather than throwing.
			Port port = GetPort(path);
			return port != null ? port.Name : null;
		}

		public string GetValue(PropertyPath path)
		{
			return null;
		}
        
        void IObserver.InvalidateCache(System.Collections.Generic.IEnumerable<TallaRo.Results.PropertyPath> paths) {

        }

		public override bool Equals(object obj)
		{
			return Equals(obj as FilterInstanceObserver);
		}

		/// <summary>
		/// The wrapped instances are compared with ==, so equality and GetHashCode both depend only
		/// on FilterInstance.
		/// </summary>
		public bool Equals(FilterInstanceObserver rhs)
		{
			if (rhs == null)
			{
				return false;
			}
			return FilterInstance == rhs.FilterInstance;
		}

		public override int GetHashCode()
		{
			return FilterInstance.GetHashCode() ^ 5987462;
		}

		public override string ToString()
		{
			return "Observer: " + FilterInstance.ShortLocationDescription;
		}
	}
}
