/*
 * Moves input files in a fresh temp directory into the success and failure subfolders. Each move
 * leaves a .log file holding the message passed in. The test also covers moving an already
 * processed file to the error folder and the exception for missing input. The finally block
 * deletes the whole tree.
 */
using System;
using System.IO;
using Common;
using Common.Entities.Parser;
using Xunit;

namespace Garreren.Tests
{
    public class ERPFileMoverTests
    {
        [Fact]
        public void MovesToSuccessAndErrorFoldersWithLogs()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(dir);
            try
            {
                // The subfolder names come from constants, relative to the input directory.
                string ok = Path.Combine(dir, Constantes.FP_SUCCESS_DIR), fail = Path.Combine(dir, Constantes.FP_FAIL_DIR);
                File.WriteAllText(Path.Combine(dir, "F001-1.txt"), "CAB|1");
                File.WriteAllText(Path.Combine(dir, "F001-2.txt"), "CAB|2");
                File.WriteAllText(Path.Combine(dir, "B001-3.txt"), "CAB|3");

                // Directory plus file names: the file leaves the input folder, and its log sits
                // beside it in the success folder.
                new ERPFileMover(dir, "F001-1.txt", "F001-1.txt").MoverAProcesado("procesado");
                Assert.True(File.Exists(Path.Combine(ok, "F001-1.txt")));
                Assert.Equal("procesado", File.ReadAllText(Path.Combine(ok, "F001-1.txt.log")));
                Assert.False(File.Exists(Path.Combine(dir, "F001-1.txt")));

                // The two-argument form takes the full input path, and the file's content survives
                // the move.
                new ERPFileMover(Path.Combine(dir, "F001-2.txt"), "F001-2.txt").MoverAError("sin RUC");
                Assert.Equal("CAB|2", File.ReadAllText(Path.Combine(fail, "F001-2.txt")));
                Assert.Equal("sin RUC", File.ReadAllText(Path.Combine(fail, "F001-2.txt.log")));

                new ERPFileMover(dir, "B001-3.txt", "B001-3.txt").MoverAProcesado("procesado");
                // With the text "B001" and true, the mover finds B001-3.txt among the processed
                // files and moves it, with a new log, to the error folder.
                new ERPFileMover(dir, "B001", true).MoverDeProcesadosAError("rechazado");
                Assert.False(File.Exists(Path.Combine(ok, "B001-3.txt")));
                Assert.Equal("CAB|3", File.ReadAllText(Path.Combine(fail, "B001-3.txt")));
                Assert.Equal("rechazado", File.ReadAllText(Path.Combine(fail, "B001-3.txt.log")));

                // Two paths to check: no processed file starting with NoHay.
                new ERPFileMover(dir, "NoHay", true).MoverDeProcesadosAError("nada"); // not found: does nothing
                // A missing input file raises a plain Exception with this message rather than an
                // IO exception.
                var ex = Assert.Throws<Exception>(() => new ERPFileMover(dir, "NoHay.txt", "NoHay.txt").MoverAProcesado("x"));
                Assert.Equal("No se pudo mover el archivo de entrada a la carpeta de procesados.", ex.Message);
            }
            finally { Directory.Delete(dir, true); }
        }
    }
}
