namespace CompilerGenerated {
    /// <summary>
    /// Click handler whose sender and event data are both typed as plain object.
    /// </summary>
    public delegate void ClickCallable(object sender, object e);
}
