// Starts the game on the host's stand-in: phone mode as the game ships, --desktop for the
// desktop controls. Commands come one a line on standard input (shared/PROJECT.md).
using System;
using System.Linq;

public static class Program
{
    public static void Main(string[] args) => new Host(args.Contains("--desktop")).Run(Console.In);
}
