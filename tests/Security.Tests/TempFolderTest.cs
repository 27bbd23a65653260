using System;
using System.IO;

namespace Security.Tests
{
    /// <summary>
    /// Gives each test a new temporary folder, removed after it
    /// </summary>
    public abstract class TempFolderTest : IDisposable
    {
        protected readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;

        public virtual void Dispose()
        {
            Directory.Delete(dir, true);
        }
    }
}
