namespace Garreren.FEPE.PreSC.Entities.PlanoStandard.Segments21
{
    /// <summary>
    /// Clase de segmento Detalle de Terceros del Vehiculo
    /// </summary>
    public class DTV : Elements.FEPE_Standard_Base
    {
        /// <summary>
        /// Configuracion del vehiculo o tipo de unidad
        /// </summary>
        public Elements.FEPE_StringElement ConfiguracionVehiculo { get; set; }

        /// <summary>
        /// si es carga util = 01
        /// </summary>
        public Elements.FEPE_StringElement IDCargaUtil { get; }

        /// <summary>
        /// Valores en toneladas
        /// </summary>
        public Elements.FEPE_DecimalElement ValorCargaUtil { get; set; }

        /// <summary>
        /// si es carga efectiva = 02
        /// </summary>
        public Elements.FEPE_StringElement IDCargaEfectiva { get; }

        /// <summary>
        /// Valor de la carga efectiva
        /// </summary>
        public Elements.FEPE_DecimalElement ValorCargaEfectiva { get; set; }

        /// <summary>
        /// Valor referencial
        /// </summary>
        public Elements.FEPE_DecimalElement ValorReferencial { get; set; }

        /// <summary>
        /// Valor preliminar de la carga util
        /// </summary>
        public Elements.FEPE_DecimalElement ValorPreliminarCargaUtil { get; set; }

        /// <summary>
        /// Factor de retorno (true/false)
        /// </summary>
        public Elements.FEPE_StringElement FactorRetorno { get; set; }

        /// <summary>
        /// The DTV fields run in a fixed order from position 1 to 8, and none of them are required.
        /// </summary>
        public DTV()
        {
            this.Identifier = "DTV";
            this.Separator = "|";

            this.ConfiguracionVehiculo = new Elements.FEPE_StringElement(1, @"^.{0,15}$", false);

            this.IDCargaUtil = new Elements.FEPE_StringElement(2, @"^.{0,14}$", false);
            // The two identifier properties are get-only and are given the fixed codes "01" and
            // "02" here. Every DTV therefore writes those codes at positions 2 and 4, in front of
            // their values.
            this.IDCargaUtil.Value = "01";
            // Decimal fields accept up to 12 integer digits and an optional dot with 1 or 2
            // decimals. For example, "123.45" passes, but "1.234" and "1,5" fail.
            this.ValorCargaUtil = new Elements.FEPE_DecimalElement(3, @"^\d{0,12}([\.]\d{1,2})?$", false);

            this.IDCargaEfectiva = new Elements.FEPE_StringElement(4, @"^.{0,14}$", false);
            this.IDCargaEfectiva.Value = "02";
            this.ValorCargaEfectiva = new Elements.FEPE_DecimalElement(5, @"^\d{0,12}([\.]\d{1,2})?$", false);

            this.ValorReferencial = new Elements.FEPE_DecimalElement(6, @"^\d{0,12}([\.]\d{1,2})?$", false);
            this.ValorPreliminarCargaUtil = new Elements.FEPE_DecimalElement(7, @"^\d{0,12}([\.]\d{1,2})?$", false);
            // Only the words true or false are accepted here, in any letter case. Because the
            // pattern has no empty option, an empty value does not match it.
            this.FactorRetorno = new Elements.FEPE_StringElement(8, @"^([Tt][Rr][Uu][Ee]|[Ff][Aa][Ll][Ss][Ee])$", false);

        }
    }
}
