/*
 * Nested helper types for the main window: enums naming who owns the properties window, how a
 * program run ended and how a save ended, a filter that decides which output ports are listed, and
 * small classes that each hold a captured value or owner reference and expose one predicate or
 * event handler. Predicates such as HasFilterName or IsRareGroup suit LINQ queries, while
 * EditionWarningClickHandler and ProgramProblemHandler hold the owning MainWindow to act on its
 * controls.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TallaRo.Controls;
using WelreVio.Controls.ProgramEditor;
using WelreVio.Data;
using WelreVio.Execution;
using WelreVio.Program;
using WelreVio.Repository;
using ZENLEVIO.Common;
using ZENLEVIO.Controls;

namespace WelreVio
{
	public partial class MainWindow : Form, IHMIServiceProvider, ITranslatableControl, IProgramProblemVisualizer, IProgramRunner, IProgramChangeMonitor, ICurrentProgramFilePathProvider
	{
		public enum PropertiesWindowOwner
		{
			None,
			Filter,
			Hmi,
			GlobalParameter
		}

		public struct LastExecutionParams
		{
			public bool isDiagnosticMode;
		}

		private enum ProgramBreakType
		{
			Interrupted,
			Stopped,
			Uninitialized
		}

		private enum ProgramSaveResult
		{
			Ok,
			Failed,
			Canceled
		}

		private sealed partial class OutputPortFilter
		{
			/// <summary>
			/// Checks run in order, so earlier rules win: an output with an empty property whose
			/// name is the base of a virtual output on its parent filter is shown in tree mode
			/// before any other rule applies, and a checked filter output is shown even when
			/// hidden-only or label rules would otherwise apply.
			/// </summary>
			internal bool IsOutputShown(OutputPort output)
			{
				if (!flatList)
				{
					PortPropertyName property = output.Property;
					if (property.IsEmpty && output is FilterInstanceOutput filterInstanceOutput && filterInstanceOutput.ParentFilter.Outputs.Where((FilterInstanceOutput o) => o.IsVirtual && o.PropertyBaseName == output.Name).Any())
					{
						return true;
					}
				}
				if (showOnlyVisible && output is IHideablePort hideablePort && hideablePort.IsHidden)
				{
					return false;
				}
				if (output is FilterInstanceOutput filterInstanceOutput2 && filterInstanceOutput2.IsChecked)
				{
					return true;
				}
				if (showOnlyChecked)
				{
					return false;
				}
				if (showOnlyLabeled && !output.HasLabel(out var _))
				{
					return false;
				}
				bool flag = false;
				bool isText = false;
				// Records whether a TextView is possible and whether any other view is, stopping
				// once both are known.
				foreach (DataViewDescription possiblePortView in DataHandlerManager.Instance.GetPossiblePortViews(output))
				{
					if (possiblePortView.HandlerType == typeof(TextView))
					{
						isText = true;
					}
					else
					{
						flag = true;
					}
					if (flag && isText)
					{
						break;
					}
				}
				// With showOnlyTextual, a non-fundamental type survives only if text is its sole
				// view: views {TextView} keep it, {TextView, other} or no views at all drop it.
				if (showOnlyTextual && !output.DataType.GetCoreType().IsFundamentalType && (flag || !isText))
				{
					return false;
				}
				return true;
			}

			internal bool IsVariantStartPortShown(InstancedPort p)
			{
				// Ports whose original is not a variant start port are never shown by this
				// predicate.
				if (p.OriginalPort is VariantStartPort output)
				{
					return IsOutputShown(output);
				}
				return false;
			}

			internal bool IsFilterOutputShown(InstancedPort p)
			{
				if (p.OriginalPort is FilterInstanceOutput output)
				{
					return IsOutputShown(output);
				}
				return false;
			}
		}

		private sealed class RowEntryFilterMatcher
		{
			public RowEntry entry;

			internal bool IsEntryFilter(FilterInstance filter)
			{
				// Matches by reference against the filter instance behind the entry's observer.
				return filter == (entry.Observer as FilterInstanceObserver).FilterInstance;
			}
		}

		private sealed class FilterNameMatcher
		{
			public string filterName;

			internal bool HasFilterName(FilterInstance fi)
			{
				return string.Equals(filterName, fi.ShortLocationDescription);
			}
		}

		private sealed class GroupCounter
		{
			public List<string> groups;

			public Dictionary<string, int> groupsDict;

			internal int CountGroup(string g)
			{
				// Counts occurrences of the group by scanning the whole list on each call.
				return groups.Count((string t) => t == g);
			}

			internal bool IsRareGroup(DataSource p)
			{
				// A group seen fewer than two times is rare; the group must already be a key in
				// groupsDict.
				return groupsDict[p.Group] < 2;
			}
		}

		private sealed class InputNameMatcher
		{
			public string inputName;

			internal bool HasInputName(PluginConfiguration config)
			{
				return config.SourcePort.Name == inputName;
			}
		}

		private sealed class EditionWarningClickHandler
		{
			public int clickCount;

			public MainWindow owner;

			internal void OnClick(object o, EventArgs e)
			{
				int num = clickCount;
				clickCount = num + 1;
				// Each click lowers red by 40 (215, 175, ... 15) and clamps at 0; the seventh
				// click reaches 0 and hides the label.
				owner.editionWarningsLabel.ForeColor = Color.FromArgb(255, Math.Max(0, 255 - clickCount * 40), 0, 0);
				if (clickCount >= 7)
				{
					owner.editionWarningsLabel.Visible = false;
				}
			}
		}

		private sealed class ProgramProblemHandler
		{
			public MainWindow owner;

			public ProgramProblemLevel minimumLevel;

			internal void OnProgramProblemSelected(object s, ProgramProblemEventArgs args)
			{
				// Passes the selected problem to the owner window to mark it.
				owner.MarkProgramProblem(args.Problem);
			}

			internal bool IsAtLeastMinimumLevel(IProgramProblem p)
			{
				// Compares underlying enum values, so a problem passes when its level's number is
				// not below minimumLevel's.
				return (int)p.Level >= (int)minimumLevel;
			}
		}
	}
}
