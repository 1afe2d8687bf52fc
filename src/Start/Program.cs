// The start: what the Unity player does when it loads the main scene (see README).
public static class Program
{
    public static void Main(string[] args)
    {
    }
}
