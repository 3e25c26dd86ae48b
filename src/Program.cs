/*
 * Runs the message loop for the TagTool main window on an STA thread.
 */
using System;
using System.Windows.Forms;

namespace TagTool
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.Run(new TagTool());
        }
    }
}
