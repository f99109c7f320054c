using System;
using System.IO;

namespace Common.Entities.Parser
{
    /// <summary>
    /// Representa un movedor de archivos de directorio en la carpeta de leidos.
    /// </summary>
    public class ERPFileMover
    {
        private String PathName = String.Empty;

        private String FileNameOrigen = String.Empty;

        private String FileNameDestino = String.Empty;

        private String Origen
        {
            get
            {
                return Path.Combine(PathName, FileNameOrigen);
            }
        }
        private String Path_OK
        {
            get
            {
                // Successful files go into a subfolder beneath the source directory, and failed
                // files go into a sibling subfolder.
                return Path.Combine(PathName, Constantes.FP_SUCCESS_DIR);
            }
        }
        private String Destino_OK
        {
            get
            {
                // The success copy takes the destination name, while the error copy keeps the
                // origin name.
                return Path.Combine(Path_OK, FileNameDestino);
            }
        }
        private String Path_ERROR
        {
            get
            {
                return Path.Combine(PathName, Constantes.FP_FAIL_DIR);
            }
        }
        private String Destino_ERROR
        {
            get
            {
                return Path.Combine(Path_ERROR, FileNameOrigen);
            }
        }

        /// <summary>
        /// Set to false only when the prefix search finds nothing; while false, every move and log
        /// method does nothing.
        /// </summary>
        private Boolean ok = true;

        /// <summary>
        /// Crea una instancia del movedor de archivos para un archivo en particular.
        /// </summary>
        /// <param name="pathname"></param>
        /// <param name="fileNameOrigen"></param>
        /// <param name="fileNameDestino"></param>
        public ERPFileMover(String pathname, String fileNameOrigen, String fileNameDestino)
        {
            this.PathName = pathname;
            this.FileNameOrigen = fileNameOrigen;
            this.FileNameDestino = fileNameDestino;
        }

        /// <summary>
        /// Crea una instancia del movedor de archivos para un archivo en particular.
        /// </summary>
        /// <param name="fullPathFileName"></param>
        /// <param name="fileNameDestino"></param>
        public ERPFileMover(String fullPathFileName, String fileNameDestino)
        {
            PathName = Path.GetDirectoryName(fullPathFileName);
            FileNameOrigen = Path.GetFileName(fullPathFileName);
            FileNameDestino = fileNameDestino;
        }

        /// <summary>
        /// Crea una instancia del movedor de archivos para un archivo que comienza por el prefijo dado. Debe buscarse si existe o no.
        /// </summary>
        /// <param name="pathName"></param>
        /// <param name="prefijo"></param>
        public ERPFileMover(String pathName, String prefijo, Boolean buscar)
        {
            this.PathName = pathName;

            String archivo = String.Empty;

            //1. Buscar el archivo de full  a partir del prefijo del documento
            String[] archivos = Directory.GetFiles(Path_OK, prefijo + "*.*");
            Array.Sort(archivos, StringComparer.Ordinal); // the document before its own .log
            if (archivos.Length > 0)
                FileNameOrigen = Path.GetFileName(archivos[0]);
            else ok = false;

            //2. El nombre final es el mismo
            FileNameDestino = FileNameOrigen;
        }

        /// <summary>
        /// Mueve un archivo que no fué leido correctamente al directorio de errores.
        /// </summary>
        public void MoverAError(String log)
        {
            // An existing file at the target is deleted first, because File.Move does not
            // overwrite.
            if (!ok) return;

            try
            {
                if (!Directory.Exists(Path_ERROR))
                    Directory.CreateDirectory(Path_ERROR);
                if (File.Exists(Destino_ERROR))
                    File.Delete(Destino_ERROR);
                File.Move(Origen, Destino_ERROR);

                EmitirLog(Destino_ERROR, log);
            }
            catch (Exception ex)
            {
                // Every failure, including a failure to write the log, is wrapped in a single
                // exception with the cause kept as the inner exception.
                throw new Exception("No se pudo mover el archivo de entrada a la carpeta de errores.", ex);
            }
        }

        /// <summary>
        /// Mueve un archivo leido correctamente al directorio de procesados.
        /// </summary>
        public void MoverAProcesado(String log)
        {
            try
            {
                if (!ok) return;

                if (!Directory.Exists(Path_OK))
                    Directory.CreateDirectory(Path_OK);
                if (File.Exists(Destino_OK))
                    File.Delete(Destino_OK);
                File.Move(Origen, Destino_OK);

                EmitirLog(Destino_OK, log);
            }
            catch (Exception ex)
            {
                throw new Exception("No se pudo mover el archivo de entrada a la carpeta de procesados.", ex);
            }
        }

        /// <summary>
        /// Mueve un archivo leido correctamente con algún error no crítico al directorio de errores.
        /// </summary>
        /// <param name="log"></param>
        public void MoverDeProcesadosAError(String log)
        {
            if (!ok) return;
            try
            {
                if (!Directory.Exists(Path_ERROR))
                    Directory.CreateDirectory(Path_ERROR);
                if (File.Exists(Destino_ERROR))
                    File.Delete(Destino_ERROR);
                // Moves from the success folder and not from the origin, so MoverAProcesado must
                // have run before this.
                File.Move(Destino_OK, Destino_ERROR);

                EmitirLog(Destino_ERROR, log);
            }
            catch (Exception ex)
            {
                throw new Exception("No se pudo mover el archivo procesado a la carpeta de errores.", ex);
            }
        }

        public void EmitirLogObservaciones(String log)
        {
            EmitirLog(Destino_OK, log);
        }
        private void EmitirLog(String directorio, String log)
        {
            if (!ok) return;
            if (!String.IsNullOrWhiteSpace(log))
                File.WriteAllText(directorio + ".log", log);
        }
    }
}
