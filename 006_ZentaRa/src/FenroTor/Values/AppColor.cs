namespace FenroTor.Values
{
    /// <summary>
    /// The user's colour theme; the order matches Colors.IntToAppColor (0..3), and the names are
    /// part of the table sprite names.
    /// </summary>
    public enum AppColor { Red, Green, Blue, Grey }
}
