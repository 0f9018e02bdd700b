/*
 * Entry point: runs Velopack startup hooks, shows a message on first run after install, then runs
 * the App, showing any escaping exception in a message box.
 */
using System;
using System.Windows;
using Velopack;

namespace CereFlow;

public class Program
{
    [STAThread]
    public static void Main(string[] args)
    {
        try
        {
            VelopackApp.Build()
                .OnFirstRun(_ => { MessageBox.Show("软件安装成功。后续请使用桌面快捷方式访问本软件。"); })
                .Run();

            var app = new App();
            app.InitializeComponent();
            app.Run();
        }
        catch (Exception ex)
        {
            MessageBox.Show($"Unhandled exception: {ex}");
        }
    }
}
