/*
 * Extension methods that test whether a TriStateBool holds a value and convert it to bool.
 */
using System;

namespace BelmeZa
{
  public static class TriStateBoolExtension
  {
    public static bool IsDefined(this TriStateBool vTsb)
    {
      return vTsb != TriStateBool.Undefined;
    }

    public static bool ToBool(this TriStateBool vTsb)
    {
      // Undefined throws InvalidCastException; any defined value other than True returns false.
      if(IsDefined(vTsb))
        return vTsb == TriStateBool.True;
      else
        throw new InvalidCastException("TriStateBool.Undefined cannot be converted to a bool value.");
    }
  }
}
