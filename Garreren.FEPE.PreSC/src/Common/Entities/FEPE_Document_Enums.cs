namespace Common.Entities
{
    /// <summary>Code lists of the flat-file elements; each value is the code written to the file, 0 = not set.</summary>
    public static class FEPE_Document_Enums
    {
        /// <summary>SUNAT catálogo 01.</summary>
        public enum Tipo_Documento
        {
            NoAsignado = 0,
            Factura_01 = 1,
            Boleta_03 = 3,
            Nota_Credito_07 = 7,
            Nota_Debito_08 = 8,
            Retencion_20 = 20,
            Percepcion_40 = 40
        }

        public enum Perfil_Factura { NoAsignado = 0 }

        public enum Tipo_Emision_CDP { NoAsignado = 0, Emitido = 1 }

        /// <summary>The member name is the code written to the file.</summary>
        public enum Tipo_Cargo { NoAsignado = 0 }

        public enum Tipos_Descuentos { NoAsignado = 0 }

        /// <summary>SUNAT catálogo 53.</summary>
        public enum Otros_Descuentos_Cargos { NoAsignado = 0 }

        /// <summary>SUNAT catálogo 12.</summary>
        public enum Documentos_Relacionados_Tributarios { NoAsignado = 0 }

        /// <summary>SUNAT catálogo 01.</summary>
        public enum Documentos_Referencia { NoAsignado = 0 }
    }
}
