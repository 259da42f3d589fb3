/*
 * Colours a 2D box primitive by pass or fail status, using either one scalar state for the whole
 * primitive or per-item states taken from a Garmetra list. State lives in scalarState or, when
 * arrayStateCount is positive, in the first arrayStateCount entries of the reusable
 * arrayStateBuffer. Each change that is detected ends in UpdateStatusColor, which maps states to
 * the pass, fail or unknown colour and invalidates the parent. An optional arrayIndices buffer,
 * filled by the caller after InitArrayItemIndicesBuffer, maps displayed items to state entries.
 */
using System;
using System.Collections.Generic;

namespace HMI.Controls
{
	public class View2DBoxPassFailPrimitive : View2DBoxPrimitive
	{
		private enum State
		{
			Unknown,
			Pass,
			Fail
		}

		/// <summary>
		/// Maps displayed item i to a state index; null means item i uses state i.
		/// </summary>
		private int[] arrayIndices;
		private State scalarState;
		/// <summary>
		/// Grown but never shrunk; only the first arrayStateCount entries are valid.
		/// </summary>
		private State[] arrayStateBuffer;
		private int arrayStateCount;
		private System.Drawing.Color passColor, failColor, unknownColor;

		public View2DBoxPassFailPrimitive(View2DBox_PassFail parent, int id, System.Drawing.Color passColor, System.Drawing.Color failColor, System.Drawing.Color unknownColor)
			: base(parent, id)
		{
			this.passColor = passColor;
			this.failColor = failColor;
			this.unknownColor = unknownColor;
			Color = unknownColor;
		}

		private System.Drawing.Color GetStateColor(State state)
		{
			switch(state)
			{
				case State.Unknown: return unknownColor;
				case State.Pass: return passColor;
				case State.Fail: return failColor;
			}
			return unknownColor;
		}

		internal void UpdateStatusColor()
		{
			// Zero array states means scalar mode, with one colour for the whole primitive.
			if(arrayStateCount <= 0) SetColor(GetStateColor(scalarState));
			else
			{
				int count = GetArrayItemsCount();
				// A negative item count colours the whole primitive from the first array state.
				if(count < 0) SetColor(GetStateColor(arrayStateBuffer[0]));
				else
				{
					Color = unknownColor; // Reset all array colors to undefined
					if(arrayIndices == null)
					{
						// Set each array item color to corresponding state color
						for(int i = 0; i < count; i++)
						{
							System.Drawing.Color itemColor = (i < arrayStateCount) ? GetStateColor(arrayStateBuffer[i]) : unknownColor;
							SetArrayItemColor(i, itemColor);
						}
					}
					else
					{
						// Set each array item color to corresponding state color
						for(int i = 0; i < count; i++)
						{
							// Items past the end of the map get Int32.MaxValue, which is never
							// below arrayStateCount, so they become unknown. The map {2,0} over 3
							// states gives item 0 state 2, item 1 state 0 and item 2 unknown.
							int index = (i < arrayIndices.Length) ? arrayIndices[i] : Int32.MaxValue;
							System.Drawing.Color itemColor = (index < arrayStateCount) ? GetStateColor(arrayStateBuffer[index]) : unknownColor;
							SetArrayItemColor(i, itemColor);
						}
					}
				}
			}
			InvalidateParent();
		}

		internal void SetStatusColors(System.Drawing.Color pass, System.Drawing.Color fail, System.Drawing.Color unknown)
		{
			if(passColor != pass || failColor != fail || unknownColor != unknown)
			{
				passColor = pass;
				failColor = fail;
				unknownColor = unknown;
				UpdateStatusColor();
			}
		}

		private void SetScalarState(State value)
		{
			// Skips work only when already in scalar mode with the same state; leaving array mode
			// always repaints.
			if(arrayStateCount == 0 && scalarState == value) return;
			arrayStateCount = 0;
			scalarState = value;
			UpdateStatusColor();
		}

		internal void SetScalarState(bool value)
		{
			SetScalarState(value ? State.Pass : State.Fail);
		}

		internal void ResetState()
		{
			SetScalarState(State.Unknown);
		}

		/// <summary>
		/// Switches to array mode. A bool item gives Pass or Fail after one conditional or optional
		/// wrapper is unwrapped, while null, nil or other types give Unknown. Repaints only if
		/// something changed.
		/// </summary>
		internal void SetArrayState(Garmetra.List list)
		{
			bool changed = false;
			if(scalarState != State.Unknown)
			{
				scalarState = State.Unknown;
				changed = true;
			}
			// An empty list sets arrayStateCount to 0, which UpdateStatusColor treats as scalar
			// mode showing Unknown.
			if(list.Count != arrayStateCount)
			{
				changed = true;
				arrayStateCount = list.Count;
				// Resize buffer array if needed
				if(arrayStateBuffer == null || arrayStateBuffer.Length < arrayStateCount)
					arrayStateBuffer = new State[arrayStateCount];
			}
			for(int i = 0; i < list.Count; i++)
			{
				// Resolve array item state (default UNKNOWN)
				State newState;
				Garmetra.Data itemData = list[i];
				if(itemData == null || itemData.IsNil)
				{
					newState = State.Unknown;
				}
				else
				{
					if(itemData.TypeKind == Garmetra.TypeKind.CONDITIONAL) itemData = itemData.asConditional().Value;
					else if(itemData.TypeKind == Garmetra.TypeKind.OPTIONAL) itemData = itemData.asOptional().Value;

					if(itemData.TypeKind == Garmetra.TypeKind.BOOL)
					{
						newState = itemData.asBool().Value ? State.Pass : State.Fail;
					}
					else
					{
						newState = State.Unknown;
					}
				}
				// If changed, update buffer
				if(arrayStateBuffer[i] != newState)
				{
					arrayStateBuffer[i] = newState;
					changed = true;
				}
			}
			if(changed) UpdateStatusColor();
		}

		internal void ResetArrayItemIndices()
		{
			arrayIndices = null;
		}

		/// <summary>
		/// Reuses the buffer when it is long enough, so its length can exceed count. The filled
		/// buffer serves as the item map on the next UpdateStatusColor, until
		/// ResetArrayItemIndices.
		/// </summary>
		internal int[] InitArrayItemIndicesBuffer(int count)
		{
			if(arrayIndices == null || arrayIndices.Length < count)
			{
				arrayIndices = new int[count];
			}
			return arrayIndices;
		}
	}
}
