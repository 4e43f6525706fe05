// Starts the game in the example's host and reads commands from standard input, one a line.
using System;

var host = new Host();
string line;
while ((line = Console.ReadLine()) != null)
{
    if (!host.Execute(line, Console.Out)) break;
}
