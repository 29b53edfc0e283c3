/*
 * Acts as a console entry point: if the first argument equals the send-error-report key, it passes
 * all arguments to the error report sender.
 */
using System;
using BeeViewerShell.ShellLogic;
using DicomViewer.Data.Dtos;

namespace BeeViewerShell
{
    class Program
    {
        static void Main(string[] args)
        {
            if (args.Length > 0)
            {
                var type = args[0];
                switch (type)
                {
                    case ShellKeyDto.SendErrorReport:
                        ErrorReportHelper.SendErrorReport(args);
                        break;
                }
            }

            // Every argument is then printed with its index, whatever the first argument was.
            for (int i = 0; i < args.Length; i++)
            {
                Console.WriteLine($"{i}:    {args[i]}");
            }
        }
    }
}
