/*
 * Gives each data source label a hue index scoped to its macrofilter, so that labels in one
 * macrofilter get distinct colors and a label keeps its color across renames. Reset attaches to a
 * model's change events and assigns indices for each labelled start port and each output of
 * instances with initialization, in enumeration order. Later lookups assign the lowest free index
 * on demand. A label change moves an index to the new name, and port removal frees it. Indices map
 * to colors through HueOffsets, wrapping after twelve.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using WelreVio.Controls.ProgramEditor.Linq;
using WelreVio.Program;

namespace WelreVio.Controls.ProgramEditor
{
	public sealed class DataSourceColorProvider
	{
		/// <summary>
		/// Early entries sit far apart on the hue wheel and later ones fall between them; the
		/// position in this array is the hue index.
		/// </summary>
		private static readonly double[] HueOffsets =
			{
				0.0, 0.333, 0.667,
				0.167, 0.5, 0.833,
				0.083, 0.417, 0.75,
				0.25, 0.583, 0.917
			};

		public static IEnumerable<Color> Palette
		{
			get
			{
				return HueOffsets.Select((h, id) => GetLabelColor(id));
			}
		}

		/// <summary>
		/// Equality uses Name and the Macrofilter reference but not Hue, and the hash uses Name
		/// only; default(Label), which FirstOrDefault returns on no match, reports IsEmpty.
		/// </summary>
		[DebuggerDisplay("{DebuggerDisplay,nq}")]
		private struct Label : IEquatable<Label>
		{
			public string Name { get; }

			private string DebuggerDisplay
			{
				get
				{
					return IsEmpty ? "Empty" : $"{Macrofilter.Name}::{Name} = {Hue}";
				}
			}

			public Macrofilter Macrofilter { get; }
			public bool IsEmpty => Macrofilter == null || string.IsNullOrEmpty(Name);
			public int Hue { get; }

			public bool Equals(Label other)
			{
				return string.Equals(Name, other.Name) && Macrofilter == other.Macrofilter;
			}

			public override bool Equals(object obj)
			{
				return obj is Label && Equals((Label)obj);
			}

			public override int GetHashCode()
			{
				unchecked
				{
					return -783129 ^ (Name?.GetHashCode() ?? 0);
				}
			}

			public Label(string name, Macrofilter macrofilter, int hue)
			{
				Name = name;
				Macrofilter = macrofilter;
				Hue = hue;
			}

			public override string ToString()
			{
				return nameof(Label);
			}
		}

		private readonly HashSet<Label> labels;
		private ProgramModel model;

		public DataSourceColorProvider()
		{
			labels = new HashSet<Label>();
		}

		/// <summary>
		/// Removes the old label and re-adds the new name with the same index, so the color
		/// survives a rename; an empty new name only removes, and an unknown old name gets a fresh
		/// index for the new one.
		/// </summary>
		private void RenameHue(Macrofilter macrofilter, string previousName, string newName)
		{
			var previous = labels.Where(l => l.Macrofilter == macrofilter && string.Equals(l.Name, previousName))
			                     .FirstOrDefault();
			if (!previous.IsEmpty)
				labels.Remove(previous);
			if (!previous.IsEmpty && !string.IsNullOrEmpty(newName))
			{
				var label = new Label(newName, macrofilter, previous.Hue);
				labels.Add(label);
			}
			else if (!string.IsNullOrEmpty(newName))
			{
				GetLabelHue(newName, macrofilter);
			}
		}

		/// <summary>
		/// Passing null only clears the labels and detaches from the previous model.
		/// </summary>
		public void Reset(ProgramModel model)
		{
			labels.Clear();

			if (this.model != null)
			{
				this.model.ChangeService.LabelChanged    -= ChangeService_LabelChanged;
				this.model.ChangeService.BeforePortRemoved -= ChangeService_BeforePortRemoved;
			}

			this.model = model;

			if (this.model != null)
			{
				this.model.ChangeService.LabelChanged    += ChangeService_LabelChanged;
				this.model.ChangeService.BeforePortRemoved += ChangeService_BeforePortRemoved;

				foreach (var macrofilter in model.AllMacrofilters)
				{
					foreach (var source in macrofilter.Variants
					                                  .SelectMany(
					                                          variant => variant.LabelableStartPorts.Concat(variant.InstancesWithInitialization
					                                                                                                .SelectMany(
					                                                                                                        instance =>
					                                                                                                            instance.Outputs)))
					                                  .Where(source => source.HasLabel))
					{
						GetLabelHue(source.DataSourceLabel, macrofilter);
					}
				}
			}
		}

		/// <summary>
		/// Runs before removal, so the port's label source can still be read; dropping the entry
		/// frees its index for the next new label.
		/// </summary>
		private void ChangeService_BeforePortRemoved(object sender, WelreVio.Program.PortEventArgs e)
		{
			var labelSource = e.Port.GetLabelSource();
			if (labelSource != null && labelSource.HasLabel)
			{
				var macrofilter = e.Port.ParentMacro;
				if (macrofilter != null)
				{
					labels.RemoveWhere(label => label.Macrofilter == macrofilter && string.Equals(label.Name, labelSource.DataSourceLabel));
				}
			}
		}

		private void ChangeService_LabelChanged(object sender, DataSourceLabelChangedEventArgs e)
		{
			// First throws if the port has no outputs.
			var macrofilter = e.Port.GetOutputs()
			                   .First()
			                   .ParentMacro;
			RenameHue(macrofilter, e.PreviousLabel, e.NewLabel);
		}

		/// <summary>
		/// Here macrofilters are matched by Name. The new index is the lowest of 0 to 11 not in
		/// use, so with 0, 1 and 3 taken it returns 2. Once all twelve are taken it returns the
		/// largest plus one, 12, whose color repeats that of index 0.
		/// </summary>
		private int GetLabelHue(string name, Macrofilter macrofilter)
		{
			var key = labels.Where(l => l.Macrofilter.Name == macrofilter.Name && string.Equals(l.Name, name))
			                .FirstOrDefault();
			if (!key.IsEmpty)
				return key.Hue;

			var macrofilterHues = labels.Where(l => l.Macrofilter.Name == macrofilter.Name)
			                            .Select(l => l.Hue);
			var notUsedHues = Enumerable.Range(0, HueOffsets.Length)
			                            .Except(macrofilterHues);
			var newHue = notUsedHues.Any() ? notUsedHues.First() : macrofilterHues.OrderBy(h => h).LastOrDefault() + 1;
			var label = new Label(name, macrofilter, newHue);
			labels.Add(label);
			return newHue;
		}

		/// <summary>
		/// Shifts LightBlue by the offset for the wrapped index and sets its saturation to 0.4.
		/// </summary>
		private static Color GetLabelColor(int hueId) => Color.LightBlue.ModifyHue(HueOffsets[hueId % HueOffsets.Length])
		                                                       .ModifySaturation(0.4);

		public Color GetLabelColor(string label, Macrofilter macrofilter) => GetLabelColor(GetLabelHue(label, macrofilter));

		public Color GetLabelColor(ILabelablePort port) => this.GetLabelColor(port.DataSourceLabel, port.GetOutputs()
		                                                                                                 .First()
		                                                                                                 .ParentMacro);

		/// <summary>
		/// Uses the same wrapped index as GetLabelColor, matching a position in Palette.
		/// </summary>
		public int GetLabelColorIndex(ILabelablePort port) => GetLabelHue(port.DataSourceLabel, port.GetOutputs()
		                                                                                           .First()
		                                                                                           .ParentMacro) % HueOffsets.Length;
	}
}
