/*
 * Launches the game for the assembling currently selected in AssembliesService. It looks up that
 * assembling's record by id, then the game for its type, and starts the game's executable from the
 * assembling's output folder.
 */
using CSSourceLauncher.Services.Assemblies;
using CSSourceLauncherShared.Services.Repositories;
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Input;

namespace CSSourceLauncher.Commands;

public class PlayGameCommand(SystemRepository systemRepository, AssembliesService assembliesService) : ICommand
{
	private SystemRepository _systemRepository = systemRepository;
	private AssembliesService _assembliesService = assembliesService;

	public event EventHandler? CanExecuteChanged;

	public bool CanExecute(object? parameter)
	{
		return true;
	}

	public void Execute(object? parameter)
	{
		var currentAssembling = _assembliesService.CurrentAssembling;
		// Nothing is launched when no assembling is current or it has no output folder.
		if (currentAssembling == null || currentAssembling.OutputDir == null)
		{
			return;
		}

		// If either dictionary lookup misses, the method returns without starting anything or
		// reporting it.
		if (_systemRepository.Assemblies.TryGetValue(currentAssembling.InfoModel.Id, out var assembling))
		{
			if (_systemRepository.Games.TryGetValue(assembling.GameType, out var game))
			{
				Process.Start(new ProcessStartInfo()
				{
					FileName = Path.Combine(currentAssembling.OutputDir, game.ExecutableFile),
					UseShellExecute = true,
				});
			}
		}
	}
}
