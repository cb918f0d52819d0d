// The start: plays the level with the commands read from standard input, one a line (# starts a
// comment). The optional argument is the grenades the saved game holds (2).
using System;

Host host = new Host(args.Length > 0 ? int.Parse(args[0]) : 2);
Host.Run(Level.Frame);
Console.WriteLine("start | " + host.State());
for (string line; (line = Console.ReadLine()) != null;) {
	line = line.Trim();
	if (line.Length == 0 || line.StartsWith("#")) continue;
	string note = host.Do(line);
	Console.WriteLine(line + (note == null ? "" : " (" + note + ")") + " | " + host.State());
}
