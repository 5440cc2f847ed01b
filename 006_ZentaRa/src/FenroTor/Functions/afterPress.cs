namespace FenroTor.Functions
{
    /// <summary>
    /// What a button does once its press animation has played.
    /// </summary>
    public delegate void afterPress();
}
