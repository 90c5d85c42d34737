// Stand-in for the Unify-wiki CommandLineReader script: custom arguments given as -CustomArgs:name1=value1;name2=value2.
using System;

public class CommandLineReader
{
	private const string CustomArgsPrefix = "-CustomArgs:";
	private const char CustomArgsSeparator = ';';

	/// <summary>The value given to name in the process's -CustomArgs: argument, or string.Empty when there is none.</summary>
	public static string GetCustomArgument(string name)
	{
		string[] args = Environment.GetCommandLineArgs();
		for (int i = 0; i < args.Length; i++)
		{
			if (!args[i].StartsWith(CustomArgsPrefix, StringComparison.Ordinal))
			{
				continue;
			}
			string[] pairs = args[i].Substring(CustomArgsPrefix.Length).Split(CustomArgsSeparator);
			for (int j = 0; j < pairs.Length; j++)
			{
				int equals = pairs[j].IndexOf('=');
				if (equals > 0 && pairs[j].Substring(0, equals) == name)
				{
					return pairs[j].Substring(equals + 1);
				}
			}
		}
		return string.Empty;
	}
}
