/*
 * GetStackFrameLocation returns an empty string whatever type name is passed.
 */
namespace BelmeZa {
    public static class LogUtils {
        public static string GetStackFrameLocation(string aLoggerDeclaringTypeName) {
            return string.Empty;
        }

    }
}
