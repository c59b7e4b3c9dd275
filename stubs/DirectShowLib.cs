// Stand-in for DirectShowLib's filter graph (DirectShow is Windows COM, not available here).
// Playing is handed on to Debian's mpg123 through the helper in WMPLib.cs: RenderFile
// remembers the file, Run starts mpg123 on it and Stop kills that process by its id.
// Only the members the program calls are here.
using System;
using System.Diagnostics;
using System.IO;

namespace DirectShowLib
{
    public interface IGraphBuilder
    {
        int RenderFile(string lpcwstrFile, string lpcwstrPlayList);
    }

    public interface IMediaControl
    {
        int Run();
        int Stop();
    }

    public class FilterGraph : IGraphBuilder, IMediaControl
    {
        private const int S_OK = 0;
        private const int E_FAIL = unchecked((int)0x80004005);
        private const int FileNotFound = unchecked((int)0x80070002);

        private string file;
        private Process process;

        public int RenderFile(string lpcwstrFile, string lpcwstrPlayList)
        {
            if (string.IsNullOrEmpty(lpcwstrFile) || !File.Exists(lpcwstrFile))
                return FileNotFound;
            file = lpcwstrFile;
            return S_OK;
        }

        public int Run()
        {
            if (file == null)
                return E_FAIL;
            if (process == null || process.HasExited)
            {
                WMPLib.Mpg123.Stop(process);
                process = WMPLib.Mpg123.Start(file);
            }
            return S_OK;
        }

        public int Stop()
        {
            WMPLib.Mpg123.Stop(process);
            process = null;
            return S_OK;
        }
    }
}
