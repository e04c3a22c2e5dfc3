using System;
using NCalc;

/// <summary>
/// Evaluates the formulas of the templates (prices, quantities, damage, durations) with NCalc. A
/// formula that is empty, does not parse, names an unset parameter or gives no number yields the
/// fallback instead.
/// </summary>
public static class NCalcUtil
{
    public static int Evaluate(string aFormula, int aFallback = 0)
    {
        if (string.IsNullOrEmpty(aFormula))
            return aFallback;
        return Evaluate(new Expression(aFormula), aFallback);
    }

    /// <summary>
    /// A fractional result is rounded to the nearest whole number (halves to even).
    /// </summary>
    public static int Evaluate(Expression aExpression, int aFallback = 0)
    {
        return EvaluateAs(aExpression, Convert.ToInt32, aFallback);
    }

    public static float EvaluateFloat(string aFormula, float aFallback = 0f)
    {
        if (string.IsNullOrEmpty(aFormula))
            return aFallback;
        return EvaluateFloat(new Expression(aFormula), aFallback);
    }

    public static float EvaluateFloat(Expression aExpression, float aFallback = 0f)
    {
        return EvaluateAs(aExpression, Convert.ToSingle, aFallback);
    }

    /// <summary>The result converted to T; the fallback when there is none or it is no such number.</summary>
    private static T EvaluateAs<T>(Expression aExpression, Func<object, T> aConvert, T aFallback)
    {
        object result = EvaluateOrNull(aExpression);
        try
        {
            return result == null ? aFallback : aConvert(result);
        }
        catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException)
        {
            return aFallback;
        }
    }

    private static object EvaluateOrNull(Expression aExpression)
    {
        if (aExpression == null)
            return null;
        try
        {
            if (aExpression.HasErrors())
            {
                Debug.LogWarning("Formula \"" + aExpression.ExpressionString + "\": " + aExpression.Error.Message);
                return null;
            }
            return aExpression.Evaluate();
        }
        catch (Exception e)
        {
            Debug.LogWarning("Formula \"" + aExpression.ExpressionString + "\": " + e.Message);
            return null;
        }
    }
}
