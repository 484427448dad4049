// The start: the scene, the web-service stand-in and the frame loop, driven by commands typed one a
// line (see README.md). End of input, or Application.Quit, ends it.
using System;

using (Example example = new Example())
{
	Console.Write(example.Screen());
	string sLine;
	while (!UnityEngine.Application.quit && (sLine = Console.ReadLine()) != null)
	{
		example.Run(sLine);
		Console.Write(example.Screen());
	}
}
