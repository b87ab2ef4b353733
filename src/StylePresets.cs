namespace System.Windows.Controls
{
    /// <summary>
    /// The predefined looks of a <see cref="ProgressWheel"/>. Each one but Custom stands for a set
    /// of spoke count, spoke thickness and circle radii; Custom uses the defaults.
    /// </summary>
    public enum StylePresets
    {
        /// <summary>
        /// Twelve thin spokes.
        /// </summary>
        MacOsx,

        /// <summary>
        /// Nine short, thick spokes.
        /// </summary>
        Firefox,

        /// <summary>
        /// Twenty-four short spokes.
        /// </summary>
        Ie7,

        /// <summary>
        /// The default spoke count, thickness and radii.
        /// </summary>
        Custom
    }
}
