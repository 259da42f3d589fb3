/*
 * Edits a whole-number value held in data, along with its bounds and step. ChangeValue and
 * SetTextualValue alter only the working copy and keep it within the bounds. Revert restores the
 * value read at construction, and GetData writes the copy back as int or long.
 */
using Garmetra;
using System;


namespace TallaRo.Data.InlineEditors
{
  class IntegerValueController : IValueController
  {
    private long value, originalValue;
    private long maxValue = long.MaxValue, minValue = long.MinValue;
    private long step = 1;
    /// <summary>
    /// Selects whether GetData writes through asInt or asLong.
    /// </summary>
    private bool typeIsInt; 

    public IntegerValueController(Garmetra.Data data)
    {
      if (data.TypeKind == TypeKind.INT)
      {
        value = originalValue = data.asInt().Value;
        maxValue = data.asInt().Max;
        minValue = data.asInt().Min;
        step = data.asInt().Inc ?? 1;
        typeIsInt = true;
      }
      else if (data.TypeKind == TypeKind.LONG)
      {
        value = originalValue = data.asLong().Value;
        maxValue = data.asLong().Max;
        minValue = data.asLong().Min;
        step = data.asLong().Inc ?? 1;
        typeIsInt = false;
        
      }
      else if(data.TypeKind == TypeKind.DOUBLE)
      {
        value = originalValue = data.asLong().Value;
        maxValue = data.asLong().Max;
        minValue = data.asLong().Min;
        step = data.asLong().Inc ?? 1;
        typeIsInt = false;
      }
      else
        throw new InvalidOperationException();
    }

    /// <summary>
    /// Sets only the bounds; the value starts at 0, the step at 1, and GetData writes through
    /// asLong.
    /// </summary>
    public IntegerValueController(long min, long max)
    {
      maxValue = max;
      minValue = min;
    }

    public void GetData(Garmetra.Data data)
    {
      if (typeIsInt)
        data.asInt().Value = (int)value;
      else
        data.asLong().Value = value;
    }

    public bool ChangeValue(int count, int stepLevel)
    {
      long tmp = value;
      // Each count moves by step times 10^stepLevel, never less than 1: step 1 with stepLevel 2
      // moves 100 per count, and stepLevel -1 still moves 1.
      value += count * Math.Max(1, (long)(Math.Pow(10, stepLevel) * step));
      // A result on the wrong side of the old value means the sum wrapped around, so it saturates
      // at the bound in the direction of travel.
      if (count > 0 && value < tmp)
        value = maxValue;
      else if (count < 0 && value > tmp)
        value = minValue;
      else
        value = Math.Max(Math.Min(maxValue, value), minValue);
      return tmp != value;
    }

    public bool SetTextualValue(string text)
    {
      if (string.IsNullOrEmpty(text) || text == "-")
      {
        value = Math.Max(minValue, Math.Min(maxValue, 0));
        return false;
      }

      long t;
      if (!long.TryParse(text, out t))
        return false;

      if (t < minValue)
      {
        value = minValue;
        return false;
      }
      if (t > maxValue)
      {
        value = maxValue;
        return false;
      }
      // Input off the step grid snaps down to the grid anchored at minValue: with min 0, step 5
      // and text 12, the value becomes 10.
      if (step != 1)
      {
        long p = t - minValue;
        if (p % step != 0)
        {
          value = minValue + p / step * step;
          return false;
        }
      }
      value = t;

      

      // Returns true only when the parsed text is stored unchanged; every clamp or snap above
      // returns false.
      return true;
    }


    public void Revert()
    {
      value = originalValue;
    }


    public string CreateTextualValue(string oldText)
    {
      return value.ToString();
    }

    public bool AllowNegative
    {
      get { return minValue < 0; }
    }

    public bool AllowDecimal
    {
      get { return false; }
    }
  }
}
