namespace BelmeZa
{
    /// <summary>
    /// Small helpers shared by the Igloo widgets.
    /// </summary>
    internal static class IglooHelper
    {
        public static void Swap<T>(ref T aLeft, ref T aRight)
        {
            T temp = aLeft;
            aLeft = aRight;
            aRight = temp;
        }
    }
}
