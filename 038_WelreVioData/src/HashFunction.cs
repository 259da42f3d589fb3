using System;

internal sealed class HashFunction
{
	internal static UInt32 ComputeStringHash(string s)
	{
		// A null string hashes to 0.
		if (s == null) return 0;
		UInt32 h = 2166136261; // FNV offset basis
		// FNV inner loop
		for (int k = 0; k < s.Length; k++) {
			// Relies on unchecked arithmetic, so the product wraps modulo 2^32.
			h = (s[k] ^ h) * 16777619; // FNV prime
		}
		return h;
	}
}
