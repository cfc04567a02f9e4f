namespace QuaraFen.Shared.Playable
{
    /// <summary>
    /// Enumeration for Image Providers from RSS to define filling behaviour.
    /// </summary>
    public enum FillBehaviors
    {
        /// <summary>
        /// This is the none value of the enum. It should be ignored.
        /// </summary>
        None,
        /// <summary>
        /// Set for the image to be scaled. Image is scaled to maintain its aspect ratio. Area left over is filled with black bars or color.
        /// </summary>
        Uniform,
        /// <summary>
        /// Set for the image to be scaled. Image is scaled to maintain its aspect ratio while filling the output area. Image is clipped in the process.
        /// </summary>
        UniformToFill,
        /// <summary>
        /// Set for the image to be scaled. Image is scaled to fill the area size. Note that the image may be distorted if the aspect ratios are different between output area and image.
        /// </summary>
        Fill
    }
}
