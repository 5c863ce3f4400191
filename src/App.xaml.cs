using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;

namespace GTAConverter
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        public MainWindow wnd;
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // Debug output goes both to a fixed file path and to the console, so startup fails if
            // that file cannot be opened.
            Debug.Listeners.AddRange(new TraceListener[]{
    new System.Diagnostics.TextWriterTraceListener(@"F:\C.txt"),
    new System.Diagnostics.TextWriterTraceListener(Console.Out)});

            MainWindow wnd = new MainWindow();
            myArgumentStarter s = new myArgumentStarter();

            // Any argument switches to command-line mode and the window is never shown; an unknown
            // switch, a wrong argument count or a start id that is no number does nothing and the
            // program exits silently.
            if (e.Args.Length > 0)
                {
                    if (String.Equals(e.Args[0], "-textureconvert") && e.Args.Length == 3)
                        s.CopyTxds(e.Args[1], e.Args[2]);
                    else if (String.Equals(e.Args[0], "-IdeConvert") && e.Args.Length == 4 && int.TryParse(e.Args[3], out int startID))
                        s.ConvertIDE(e.Args[1], e.Args[2], startID);
                    else if (String.Equals(e.Args[0], "-MapConvert") && e.Args.Length == 7)
                        s.StartMapping(e.Args[1], e.Args[2], e.Args[3], e.Args[4], e.Args[5], e.Args[6]);
                    else if (String.Equals(e.Args[0], "-PropPlace") && e.Args.Length == 5)
                        s.Propplace(e.Args[1], e.Args[2], e.Args[3], e.Args[4]);
                    else
                        Shutdown();
                }
                else

                    wnd.Show();
            

           
        }
    }
}
