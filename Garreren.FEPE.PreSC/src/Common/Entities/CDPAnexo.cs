/*
 * Holds one attachment as a byte payload linked to a parent record through IdCDP, plus a flag
 * telling whether those bytes are GZip-compressed. Text is read through Decompressed_anexo, which
 * uses the flag to choose between decompressing and plain decoding. Decompressed_bytes and
 * WriteAllBytes build on that text by encoding it again with the UBL encoding. The parameterless
 * constructor sets the flag to true, so callers storing uncompressed bytes must pass false.
 */
using System;
using Common.Entities.Base;
using Common.Support;

namespace Common.Entities
{
    [Serializable]
    public class CDPAnexo : Entity
    {
        private long id;
        private long idCDP;
        private int tipoAnexo;
        private byte[] anexo;
        private bool useGzip;

        public long Id
        {
            get { return id; }
            set { id = value; }
        }

        public long IdCDP
        {
            get { return idCDP; }
            set { idCDP = value; }
        }

        public int TipoAnexo
        {
            get { return tipoAnexo; }
            set { tipoAnexo = value; }
        }

        public byte[] Anexo
        {
            get { return anexo; }
            set { anexo = value; }
        }

        /// <summary>
        /// Excluded from XML serialization, so only the raw Anexo bytes and the flag travel and the
        /// text is rebuilt on each read.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public string Decompressed_anexo
        {
            get
            {
                if (UseGzip)
                    return UtilsStrings.GZipDecompress(anexo);
                else
                    return UtilsStrings.GetString(anexo);
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public byte[] Decompressed_bytes
        {
            get
            {
                // The payload goes through a string and is encoded again, so the returned bytes
                // follow UBL_ENCODING rather than repeating the stored bytes.
                string decompressed_xml = Decompressed_anexo;
                return Constantes.UBL_ENCODING.GetBytes(decompressed_xml);
            }
        }

        public bool UseGzip
        {
            get { return useGzip; }
            set { useGzip = value; }
        }

        public CDPAnexo() : this(true)
        { }

        public CDPAnexo(bool UseGZip)
        {
            UseGzip = UseGZip;
        }

        public override string ToString()
        {
            return Decompressed_anexo;
        }

        public string Base64String
        {
            get
            {
                // Encodes the stored bytes as they are, still compressed when UseGzip is true,
                // breaking lines every 76 characters; a null Anexo throws at anexo.Length.
                return Convert.ToBase64String(Anexo, 0, anexo.Length, Base64FormattingOptions.InsertLineBreaks);
            }
        }

        /// <summary>
        /// Compressed payloads are written as text encoded again, and uncompressed ones as the
        /// exact stored bytes.
        /// </summary>
        internal void WriteAllBytes(string path)
        {
            if (UseGzip)
                System.IO.File.WriteAllBytes(path, Decompressed_bytes);
            else
                System.IO.File.WriteAllBytes(path, Anexo);
        }

    }
}
