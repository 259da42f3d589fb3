/*
 * Edits a floating-point value held in float or double data, along with its bounds and step. Steps
 * grow with the value's magnitude so that large values still move. Results are snapped to the step
 * grid and clamped, and GetData writes the working copy back as float or double.
 */
using Garmetra;
using System;

namespace TallaRo.Data.InlineEditors
{
  class RealValueController : IValueController
  {
    private double value, originalValue, maxValue, minValue;
    private bool typeIsReal;
    private double step = 1;

    public RealValueController(Garmetra.Data data)
    {
      
      if (data.TypeKind == TypeKind.FLOAT)
      {
        value = originalValue = data.asReal().Value;
        // Float bounds are narrowed to about ±2^23, a range in which a float still holds integers
        // exactly.
        double m = (float)Math.Pow(2, 23);
        maxValue = Math.Min(data.asReal().Max, m);
        minValue = Math.Max(data.asReal().Min, -m + 1);
        step = data.asReal().Inc ?? getDefaultIncrement();
        typeIsReal = true;
        // The step is made positive and clamped to 1e-6..1e6 here, and to 1e-9..1e9 for double.
        step = Math.Min(1e6, Math.Max(1e-6, Math.Abs(step)));
      }
      else if (data.TypeKind == TypeKind.DOUBLE)
      {
        value = originalValue = data.asDouble().Value;
        maxValue = data.asDouble().Max;
        minValue = data.asDouble().Min;
        step = data.asDouble().Inc ?? getDefaultIncrement();
        typeIsReal = false;
        step = Math.Min(1e9, Math.Max(1e-9, Math.Abs(step)));
      }
      else throw new InvalidOperationException();
    }

    /// <summary>
    /// Picks a step from the range: infinite bounds give 1, a range of 5 gives 0.01, and a range of
    /// 50 gives 0.1.
    /// </summary>
    private double getDefaultIncrement()
    {
      if (double.IsNegativeInfinity(minValue) 
        || double.IsPositiveInfinity(maxValue))
        return 1.0;
      double range = maxValue - minValue;
      if(range <= 1.01)
        return 0.001;
      if(range <= 10.01)
        return 0.01;
      if (range <= 100.01)
        return 0.1;
      return 1;
    }
    public void GetData(Garmetra.Data data)
    {
      if (typeIsReal)
        data.asReal().Value = (float)this.value;
      else
        data.asDouble().Value = this.value;
    }

    public bool ChangeValue(int count, int stepLevel)
    {
      double v = value;
      double realStep = step * Math.Pow(10, stepLevel);
      if (value > 1e-3)
      {
        // Sets a floor of |value| / 2^21 for float, or |value| / 2^50 for double: a float value of
        // 2^22 steps by at least 2.
        double stepBasedOnValue = Math.Pow(2,Math.Log(Math.Abs(value),2) - (typeIsReal ? 21 : 50));
        realStep = Math.Max(realStep, stepBasedOnValue);
      }
      value += realStep * count;
      // Snaps to the finer of step and realStep: with step 0.1, value 0.3 plus one count lands on
      // 4 × 0.1. Quotients of 1e12 or more skip the rounding.
      double k = Math.Min(step,realStep);
      double rami = value / k;
      if(Math.Abs(rami) < 1e12 )
        value = Math.Round(rami) * k;
      value = Math.Max(Math.Min(value, maxValue), minValue);

      // Changes below 1e-7 for float, or 1e-15 for double, count as no change.
      return Math.Abs(v - value) > (typeIsReal ? 1e-7 : 1e-15);
    }

    public bool SetTextualValue(string text)
    {
      if (string.IsNullOrEmpty(text) || text == "-")
      {
        value = 0;
        return false;
      }

      double t;
      if (!double.TryParse(text, out t))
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
      // Accepted text is rounded to Formatter.SignificantFloatingFigures fractional digits.
      value = Math.Round(t, Formatter.SignificantFloatingFigures);
      return true;
    }


    public void Revert()
    {
      value = originalValue;
    }


    public string CreateTextualValue(string oldText)
    {
      if (typeIsReal)
        return ((float)value).ToString(Formatter.FloatFormat);
      return value.ToString(Formatter.DoubleFormat);
    }

    public bool AllowNegative
    {
      get { return minValue < 0d; }
    }

    public bool AllowDecimal
    {
      get { return true; }
    }
  }
}
