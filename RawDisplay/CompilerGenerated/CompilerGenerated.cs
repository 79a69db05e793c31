namespace CompilerGenerated
{
    public delegate void VoidCallable();
    public delegate void LineReadCallable(object sender, LannoDor.ReadLineEventArgs e);
    public delegate void LineWriteCallable(object sender, LannoDor.WriteLineEventArgs e);
}
