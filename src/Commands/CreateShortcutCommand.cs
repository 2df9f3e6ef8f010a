/*
 * Writes an Internet shortcut file on the user's desktop that points at the running executable. If
 * a file with that name already exists, it does nothing, so an existing shortcut is never
 * overwritten.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Input;

namespace CSSourceLauncher.Commands
{
    public class CreateShortcutCommand : ICommand
    {
        public event EventHandler? CanExecuteChanged;

        public bool CanExecute(object? parameter)
        {
            return true;
        }

        public void Execute(object? parameter)
        {
            string pathToDesktop = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
            string pathToShortcutLink = Path.Combine(pathToDesktop, "CSSourceLauncher.url");

            if (File.Exists(pathToShortcutLink))
            {
            }
            else
            {
                using StreamWriter writer = new StreamWriter(pathToShortcutLink);
                // Location names the assembly's .dll, and swapping the extension gives the .exe
                // beside it, e.g. C:\App\CSSourceLauncher.dll becomes C:\App\CSSourceLauncher.exe.
                string pathToApp = Assembly.GetExecutingAssembly().Location.Replace(".dll", ".exe");
                writer.WriteLine("[InternetShortcut]");
                writer.WriteLine("URL=file:///" + pathToApp);
                writer.WriteLine("IconIndex=0");
                string icon = pathToApp.Replace('\\', '/');
                writer.WriteLine("IconFile=" + icon);
            }
        }
    }
}
