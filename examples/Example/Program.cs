/*
 * Runs a file through Encrypt and back and checks the result. It encrypts to FILE.enc, then
 * decrypts that to FILE.dec, prints all three sizes and compares FILE.dec with FILE byte for byte.
 * The exit code is 2 for wrong usage, 1 for a failed step or a mismatch, and 0 only when the bytes
 * match.
 */
using System;
using System.IO;
using System.Linq;
using com.lorrelor.pocketdisk;

namespace Example
{
    /// <summary>
    /// Example FILE [KEY]: encrypts FILE to FILE.enc, decrypts that to FILE.dec and compares
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 1 || args.Length > 2)
            {
                Console.Error.WriteLine("usage: Example FILE [KEY]");
                return 2;
            }
            string file = args[0];
            // A missing KEY stays null and goes unchanged to both calls, so encryption and
            // decryption use the same key either way.
            string key = args.Length > 1 ? args[1] : null;

            // Because of the short-circuit, decryption runs only after encryption succeeded.
            // Either call returns false when its source is missing, and every false is reported as
            // a missing file.
            if (!Encrypt.EncyptFile(file, file + ".enc", key) || !Encrypt.DecyptFile(file + ".enc", file + ".dec", key))
            {
                Console.Error.WriteLine("no such file: " + file);
                return 1;
            }

            // Both files are read whole into memory, so this comparison costs about twice the file
            // size in RAM.
            bool same = File.ReadAllBytes(file).SequenceEqual(File.ReadAllBytes(file + ".dec"));
            Console.WriteLine("{0}: {1} bytes", file, FileSystem.GetFileSize(file));
            Console.WriteLine("{0}.enc: {1} bytes", file, FileSystem.GetFileSize(file + ".enc"));
            Console.WriteLine("{0}.dec: {1} bytes", file, FileSystem.GetFileSize(file + ".dec"));
            Console.WriteLine(same ? "{0}.dec matches {0}" : "{0}.dec differs from {0}", file);
            return same ? 0 : 1;
        }
    }
}
