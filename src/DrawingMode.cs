namespace WpfApplication1
{
    /// <summary>
    /// how the graph context draws the spirograph
    /// </summary>
    public enum DrawingMode
    {
        ImageOnly,
        AnimateImage,
        AnimateImageAndCircles
    }
}
