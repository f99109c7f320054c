namespace Garreren.FEPE.PreSC.Entities.PlanoStandard.Segments21
{
	/// <summary>
	/// Clase de segmento TRA
	/// </summary>
	public class TRA : Elements.FEPE_Standard_Base
	{
        /// <summary>
        /// Nombre del concepto
        /// </summary>
        public Elements.FEPE_StringElement NombreConcepto { get; set; }

        /// <summary>
        /// Codigo del concepto
        /// </summary>
        public Elements.FEPE_StringElement CodigoConcepto { get; set; }

        /// <summary>
        /// Valor del concepto
        /// </summary>
        public Elements.FEPE_StringElement ValorConcepto { get; set; }

        /// <summary>
        /// Hora de inicio
        /// Formato HH:mm:ss
        /// </summary>
        public Elements.FEPE_StringElement HoraInicio { get; set; }

        /// <summary>
        /// Fecha de descarga
        /// </summary>
        public Elements.FEPE_DateTimeElement FechaDescarga { get; set; }

        /// <summary>
        /// Cantidad de especies vendidas
        /// </summary>
        public Elements.FEPE_DecimalElement CantidadEspecieVendida { get; set; }

        /// <summary>
        /// Numero de Dias de permanencia (empleado en demoras en transporte servicios agropecuarios)
        /// </summary>
        public Elements.FEPE_IntElement NumeroDiasPermanencia { get; set; }
        
        /// <summary>
        /// Forma de Pago (empleado en demoras en transporte servicios agropecuarios)
        /// </summary>
        public Elements.FEPE_StringElement FormaPago { get; set; }

        /// <summary>
        /// Número de Autorización de la transacción (empleado en demoras en transporte servicios agropecuarios)
        /// </summary>
        public Elements.FEPE_StringElement NumeroAutorizacionTransaccion { get; set; }

        /// <summary>
        /// Nuevo -> (empleado en demoras en transporte servicios agropecuarios)
        /// </summary>
        public Elements.FEPE_DateTimeElement FechaPagoFin { get; set; }

        /// <summary>
        /// All ten TRA fields are optional and come at fixed positions 1 to 10. Most of them only
        /// apply to the concepts their property comments name.
        /// </summary>
        public TRA()
		{
			this.Identifier = "TRA";
			this.Separator = "|";

            // Code is limited to 4 characters, name to 100 and value to 200.
            this.NombreConcepto = new Elements.FEPE_StringElement(1, @"^.{0,100}$", false);
            this.CodigoConcepto = new Elements.FEPE_StringElement(2, @"^.{0,4}$", false);
            this.ValorConcepto = new Elements.FEPE_StringElement(3, @"^.{0,200}$", false);
            // The start time must be HH:mm:ss in 24-hour form. "23:59:59" passes, while "24:00:00"
            // and "9:00:00" fail. An empty value does not match this pattern.
            this.HoraInicio = new Elements.FEPE_StringElement(4, @"^([0-1][0-9]|2[0-3])(:)([0-5][0-9])(:)([0-5][0-9])$", false);
            // Both date fields use an empty pattern and are optional.
            this.FechaDescarga = new Elements.FEPE_DateTimeElement(5, "", false);
            // The quantity allows up to 12 integer digits and at most 2 decimals.
            this.CantidadEspecieVendida = new Elements.FEPE_DecimalElement(6, @"^\d{0,12}([\.]\d{1,2})?$", false);
            // The number of days is limited to 4 digits, up to 9999.
            this.NumeroDiasPermanencia = new Elements.FEPE_IntElement(7, @"^[0-9]{0,4}$", false);
            this.FormaPago = new Elements.FEPE_StringElement(8, @"^.{0,3}$", false);
            this.NumeroAutorizacionTransaccion = new Elements.FEPE_StringElement(9, @"^.{0,30}$", false);
            this.FechaPagoFin = new Elements.FEPE_DateTimeElement(10, "", false);

		}
	}
}
