namespace CompilerGenerated
{
    public delegate void ___callable0();
    public delegate void ___callable1(object sender, LannoDor.ReadLineEventArgs e);
    public delegate void ___callable2(object sender, LannoDor.WriteLineEventArgs e);
}
