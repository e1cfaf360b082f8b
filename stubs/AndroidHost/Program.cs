// Stand-in for the Android host: starts the app as MainActivity does and shows it as text; one
// command a line on standard input (see the README).
var host = new AndroidHost.Host(Console.Out);
host.Start();
string line;
while (!host.Closed && (line = Console.ReadLine()) != null && line.Trim() != "quit")
    host.Execute(line);
