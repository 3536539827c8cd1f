// Replacement for the process list of Windows CE's toolhelp.dll, which this machine does not have:
// it lists and ends this machine's processes for real, over System.Diagnostics.Process.
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace PInvokeLibrary
{
    public class ToolHelpApi
    {
        public class ProcEntry
        {
            public string ExeName;
            public int ID;
        }

        public class ProcessEnumerator
        {
            /// <summary>
            /// Adds the running processes to list; one that ends or can't be read meanwhile is
            /// left out.
            /// </summary>
            public static void Enumerate(ref List<ProcEntry> list)
            {
                foreach (Process process in Process.GetProcesses())
                {
                    try
                    {
                        ProcEntry entry = new ProcEntry();
                        entry.ExeName = process.MainModule.ModuleName;
                        entry.ID = process.Id;
                        list.Add(entry);
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            public static void KillProcess(int id)
            {
                Process.GetProcessById(id).Kill();
            }
        }
    }
}
