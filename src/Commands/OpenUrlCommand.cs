/*
 * Command that always reports it can run and, when run, opens its stored string through the
 * operating system shell.
 */
using System;
using System.Diagnostics;
using System.Windows.Input;

namespace CSSourceLauncher.Commands;

public class OpenUrlCommand(string url) : ICommand
{
	private readonly string _url = url;

	public event EventHandler? CanExecuteChanged;

	public bool CanExecute(object? parameter)
	{
		return true;
	}

	public void Execute(object? parameter)
	{
		// With shell execution the system picks the default handler for the string.
		Process.Start(new ProcessStartInfo(_url)
		{
			UseShellExecute = true,
		});
	}
}
