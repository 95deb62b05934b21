// Stand-in for the CanvasWorkspace web server: filled by the start issue.
static class Program
{
    static void Main(string[] args)
    {
    }
}
