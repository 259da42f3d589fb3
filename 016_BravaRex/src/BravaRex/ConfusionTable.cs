namespace BravaRex {
	[System.Diagnostics.DebuggerDisplay("TruePositive={TruePositive}, FalsePositive={FalsePositive}, FalseNegative={FalseNegative}, TrueNegative={TrueNegative}, ConditionPositive={ConditionPositive}")]
	public partial class ConfusionTable : ConfusionTableBase
	{
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public static bool Equals(BravaRex.ConfusionTable lhs, BravaRex.ConfusionTable rhs)
		{
			// Null-safe static comparison: two nulls are equal, and a null left side against a
			// non-null right side is unequal, so no instance call is made on null.
			return lhs == null ? rhs == null : lhs.Equals(rhs);
		}

		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public unsafe bool Equals(BravaRex.ConfusionTable other)
		{
			AssertDisposed();

			if (other == null)
				return false;

            var _ptr = GetNativeRef();
            var _rhs = other.GetNativeRef();

			// Equality is decided by the native comparison of the two native objects, not by
			// reference identity of the wrappers.
			var _retVal = (_ptr == null || _rhs == null) ? _ptr == _rhs : Module1.abg(_ptr, _rhs);

			// Keeps both wrappers reachable until the native call returns, so a finalizer cannot
			// free the native data while it is in use.
			System.GC.KeepAlive(this);
			System.GC.KeepAlive(other);
			return _retVal;
		}

		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public override bool Equals(object obj)
		{
			AssertDisposed();

			if (obj == null)
				return false;

			System.Type objType = obj.GetType();

			if (GetType() != objType)
				return false;

			return Equals((BravaRex.ConfusionTable)obj);
		}

		// The native table starts with its four counts, in the order the debugger display gives
		// them: true positive, false positive, false negative, true negative.
		private unsafe long ReadCount(int index)
		{
			AssertDisposed();

			long value = ((long*)GetNativePtr())[index];
			System.GC.KeepAlive(this);
			return value;
		}

		public long FalsePositive => ReadCount(1);

		public long FalseNegative => ReadCount(2);

		public long TrueNegative => ReadCount(3);

		public long ConditionPositive => TruePositive + FalseNegative;

		public long ConditionNegative => FalsePositive + TrueNegative;

		/// <summary> TP / (TP + FP); none while nothing was predicted positive. </summary>
		public double? Precision => Ratio(TruePositive, TruePositive + FalsePositive);

		/// <summary> TP / (TP + FN); none while there is no positive condition. </summary>
		public double? Recall => Ratio(TruePositive, ConditionPositive);

		/// <summary> FP / (FP + TN); none while there is no negative condition. </summary>
		public double? FalsePositiveRate => Ratio(FalsePositive, ConditionNegative);

		/// <summary> (TP + TN) / all; none for an empty table. </summary>
		public double? Accuracy => Ratio(TruePositive + TrueNegative, ConditionPositive + ConditionNegative);

		/// <summary> 2TP / (2TP + FP + FN). </summary>
		public double? F1Score => Ratio(2 * TruePositive, 2 * TruePositive + FalsePositive + FalseNegative);

		/// <summary> Matthews correlation coefficient, from -1 to 1; none if a row or column sum is zero. </summary>
		public double? MCC
		{
			get
			{
				double tp = TruePositive, fp = FalsePositive, fn = FalseNegative, tn = TrueNegative;
				double denominator = System.Math.Sqrt((tp + fp) * (tp + fn) * (tn + fp) * (tn + fn));
				if (denominator == 0)
					return null;
				return (tp * tn - fp * fn) / denominator;
			}
		}

		private static double? Ratio(long numerator, long denominator)
		{
			if (denominator == 0)
				return null;
			return (double)numerator / denominator;
		}

		public unsafe long TruePositive
		{
			get
			{
				return ReadCount(0);
			}
			set
			{
				AssertDisposed();

				*(long*)GetNativePtr() = value;
				System.GC.KeepAlive(this);
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		public unsafe void op_Assign(BravaRex.ConfusionTable rhs)
		{
			AssertDisposed();

			// An owning source has its data copied into this object's native storage, while a
			// non-owning source is aliased by pointer and this wrapper gives up ownership.
			if (rhs.IsDataOwner)
			{
				var _rhs = rhs.GetNativeRef();
				Module1.abc(GetNativeRef(), _rhs);
			}
			else
			{
				SetPtr(rhs.GetNativePtr(), false);
			}
		}
	}
}
