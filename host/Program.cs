// The start: plays Unity's part for the game in src/ (see README.md).
using System;

public static class Program
{
    public static int Main(string[] args)
    {
        return 0;
    }
}
