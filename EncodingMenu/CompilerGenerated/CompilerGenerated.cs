namespace CompilerGenerated {
    public delegate void ___callable0(object sender, object e);
}
