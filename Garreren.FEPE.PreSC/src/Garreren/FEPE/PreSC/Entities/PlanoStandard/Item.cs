/*
 * Describes one line item of a plain-text record as positioned, pattern-checked elements, and
 * wraps it in two containers that add numbered sub-lists. Item tags itself "ITE" and builds
 * sixteen elements, each with a position number and a regular expression for its text.
 * Item_Factura puts the Item at position 1 and comma-separated GIH, discount and tax lists at
 * positions 2 to 4. Item_Nota keeps only the discount and tax lists, at 2 and 3. The Add methods
 * number each entry one past its list's current Count. GetText returns the base GetItemsString
 * result for Common.Constantes.CSCRLF.
 */
using Garreren.FEPE.PreSC.Entities.PlanoStandard.Elements;
using System.Xml.Serialization;


namespace Garreren.FEPE.PreSC.Entities.PlanoStandard
{
    /// <summary>
    /// Line item with identifier "ITE". Its properties carry FEPE_Element_Data Name labels, and the
    /// constructor fixes the position and accepted text of each element.
    /// </summary>
    public class Item : FEPE_Standard_Base 
    {
        [FEPE_Element_Data(Name = "Numero de orden de ítem")]
        public FEPE_IntElement NumeroItem                   { get; set; }
        [FEPE_Element_Data(Name = "Unidad de medida")]
        public FEPE_StringElement UnidadMedida              { get; set; }
        [FEPE_Element_Data(Name = "Cantidad de unidades por ítem")]
        public FEPE_DecimalElement Cantidad                 { get; set; }
        [FEPE_Element_Data(Name = "Valor total del ítem")]
        public FEPE_DecimalElement Valor                    { get; set; }
        [FEPE_Element_Data(Name = "Descripción del ítem")]
        public FEPE_StringElement Descripcion               { get; set; }
        [FEPE_Element_Data(Name = "Información adicional del Ítem o producto")]
        public FEPE_StringElement InformacionAdicional      { get; set; }
        [FEPE_Element_Data(Name = "Valor unitario")]
        public FEPE_DecimalElement ValorUnitario            { get; set; }
        [FEPE_Element_Data(Name = "Código de producto de la compañía emisora")]
        public FEPE_StringElement CodigoEmisor              { get; set; }
        [FEPE_Element_Data(Name = "Precios de consumo de ítem")]
        public FEPE_StringElement CodigoPrecio              { get; set; }
        [FEPE_Element_Data(Name = "Valor del precio de venta unitario")]
        public FEPE_DecimalElement ValorPrecio              { get; set; }
        [FEPE_Element_Data(Name = "Número de placa de vehículo")]
        public FEPE_StringElement NumeroPlacaVehiculo      { get; set; }
        [FEPE_Element_Data(Name = "Código del producto SUNAT")]
        public FEPE_StringElement CodigoProductoSunat       { get; set; }
        [FEPE_Element_Data(Name = "Número del contrato del servicio público de electricidad o gas natural")]
        public FEPE_StringElement NumeroContrato            { get; set; }
        [FEPE_Element_Data(Name = "Fecha de otorgamiento de la concesión")]
        public FEPE_DateTimeElement FechaOtorgamiento       { get; set; }
        [FEPE_Element_Data(Name = "Código de Producto GS1")]
        public FEPE_StringElement CodigoProductoGS1         { get; set; }
        [FEPE_Element_Data(Name = "Tipo de estructura GTIN")]
        public FEPE_StringElement TipoEstructuraGTIN        { get; set; }

        /// <summary>
        /// Every element is created here, so a new Item has no null element property. The first
        /// argument runs from 1 to 16, and the second is a regular expression anchored with ^ and
        /// $, so the whole text must match, not just part of it.
        /// </summary>
        public Item()
        {

            this.Identifier = "ITE";
            
            // Accepts 1 to 5 digits and nothing else: "7" and "12345" match, while "", "123456"
            // and "-1" do not.
            NumeroItem = new FEPE_IntElement(
                                1,
                                "^[0-9]{1,5}$",
                                true
                                );

            // Any text of up to three characters, including the empty string; "ABC" matches and
            // "ABCD" does not.
            UnidadMedida = new FEPE_StringElement(
                                2,
                                "^.{0,3}$"
                                );
           
            // Allows up to 12 integer digits and an optional dot with 1 to 10 decimals. "3", "0.5"
            // and ".25" match, while "1." and "1,5" do not. The empty string also matches, because
            // both parts are optional.
            Cantidad = new FEPE_DecimalElement(
                                3,
                                "^\\d{0,12}([\\.]\\d{1,10})?$"
                                );
         
            // Same integer range as Cantidad but at most two decimals, so "150.00" matches and
            // "150.005" does not.
            Valor = new FEPE_DecimalElement(
                                4,
                                "^\\d{0,12}([\\.]\\d{1,2})?$",
                                true
                                );

            Descripcion = new FEPE_StringElement(
                                5,
                                "^.{0,250}$",
                                true
                                );

            InformacionAdicional = new FEPE_StringElement(
                                6,
                                "^.{0,100}$"
                                );

            // ValorUnitario uses the two-decimal pattern of Valor but is created with only two
            // arguments, so the element's own default fills the third.
            ValorUnitario = new FEPE_DecimalElement(
                                7,
                                "^\\d{0,12}([\\.]\\d{1,2})?$"
                               );

            CodigoEmisor = new FEPE_StringElement(
                                8,
                                "^.{0,30}$"
                                );

            CodigoPrecio = new FEPE_StringElement(
                                9,
                                "^.{0,2}$",
                                true
                                );

            // ValorPrecio takes the ten-decimal pattern of Cantidad rather than the two-decimal
            // one of ValorUnitario, so "10.1234" is accepted here and rejected there.
            ValorPrecio = new FEPE_DecimalElement(
                                10,
                                "^\\d{0,12}([\\.]\\d{1,10})?$",
                                true
                                );

            // Positions 11 and 12 go to CodigoProductoSunat and then NumeroPlacaVehiculo, the
            // reverse of the order in which the two properties are declared.
            CodigoProductoSunat = new FEPE_StringElement(
                                11,
                                "^.{0,8}$"
                                );

            NumeroPlacaVehiculo = new FEPE_StringElement(
                                12,
                                "^.{0,8}$"
                                );

            NumeroContrato = new FEPE_StringElement(
                                13,
                                "^.{0,100}$"
                                );

            // FechaOtorgamiento is the only element here built with an empty pattern and an
            // explicit false third argument.
            FechaOtorgamiento = new FEPE_DateTimeElement(
                                14,
                                "",
                                false
                                );

            // Both GS1 fields accept up to 14 characters of any kind; the pattern does not
            // restrict them to digits.
            CodigoProductoGS1 = new FEPE_StringElement(
                                15,
                                "^.{0,14}$"
                                );
            TipoEstructuraGTIN = new FEPE_StringElement(
                                16,
                                "^.{0,14}$"
                                );
        }


    }


    /// <summary>
    /// Item container: the Item at position 1, followed by three comma-separated sub-lists.
    /// </summary>
    public class Item_Factura : FEPE_Standard_Base
    {
        [FEPE_Element_Data(Name = "ITEM")]
        public Item Item                                        { get; set; }
        [FEPE_Element_Data(Name = "Descuentos en ítem o producto")]
        public FEPE_Standard_BaseList<Common.Entities.Descuento> Descuentos { get; set; }
        [FEPE_Element_Data(Name = "Impuestos")]
        public FEPE_Standard_BaseList<ImpuestoItem> Impuestos               { get; set; }
        [FEPE_Element_Data(Name = "Gastos, impuestos y honorarios")]
        public FEPE_Standard_BaseList<GIH> GIH                               { get; set; }

       
        /// <summary>
        /// Positions are 1 for the Item, 2 for GIH, 3 for Descuentos and 4 for Impuestos, and each
        /// list is given "," as its separator.
        /// </summary>
        public Item_Factura() {
            this.Item = new Item();
            this.Item.Order = 1;
	        this.GIH = new FEPE_Standard_BaseList<GIH>(
	            	2,
	            	","
	            );

            Descuentos = new FEPE_Standard_BaseList<Common.Entities.Descuento>(
                3,
                ","
                );

            Impuestos = new FEPE_Standard_BaseList<ImpuestoItem>(
                4,
                ","
                );
               
        }

        /// <summary>
        /// Item is a settable property, and the Item constructor sets no Order, so a replacement
        /// Item keeps whatever Order it was given. This reset puts it back at the first position
        /// before the text is built.
        /// </summary>
        public override string GetText()
        {
            this.Item.Order = 1;
            return GetItemsString(Common.Constantes.CSCRLF);
        }

        /// <summary>
        /// Tags the discount "IDE" and numbers it one past the list's current Count, so with two
        /// discounts already added the new one gets Order 3. Any Identifier the caller set on the
        /// object is overwritten.
        /// </summary>
        public void AddDescuento(Common.Entities.Descuento descuento)
        {
            descuento.Identifier = "IDE";
            descuento.Order = Descuentos.Count + 1;
            Descuentos.AddElement(descuento);
        }

        /// <summary>
        /// Numbers the tax the same way as AddDescuento but leaves its Identifier as the
        /// ImpuestoItem already has it.
        /// </summary>
        public void AddImpuesto(ImpuestoItem impuesto)
        {
            impuesto.Order = Impuestos.Count + 1;
            Impuestos.AddElement(impuesto);
        }

        /// <summary>
        /// Same numbering for GIH entries: with an empty list the first one added gets Order 1.
        /// </summary>
        public void AddGIH(GIH gih)
        {
	        gih.Order = this.GIH.Count + 1;
	        this.GIH.AddElement(gih);
        }

    }

    /// <summary>
    /// Like Item_Factura but without the GIH list, so the discount and tax lists move up to
    /// positions 2 and 3, and discounts use DescuentoItemNota.
    /// </summary>
    public class Item_Nota : FEPE_Standard_Base
    {
        [FEPE_Element_Data(Name = "ITEM")]
        public Item Item                                        { get; set; }

        [FEPE_Element_Data(Name = "Descuentos en ítem o producto")]
        public FEPE_Standard_BaseList<DescuentoItemNota> Descuentos { get; set; }

        [FEPE_Element_Data(Name = "Impuestos")]
        public FEPE_Standard_BaseList<ImpuestoItem> Impuestos               { get; set; }

        public Item_Nota() {
            this.Item = new Item();
            this.Item.Order = 1;
            Descuentos = new FEPE_Standard_BaseList<DescuentoItemNota>(
                                2,
                                ","
                                );

            Impuestos = new FEPE_Standard_BaseList<ImpuestoItem>(
                                3,
                                ","
                                );
        }

        /// <summary>
        /// Same Order reset as Item_Factura.GetText, covering an Item that was replaced after
        /// construction.
        /// </summary>
        public override string GetText()
        {
            this.Item.Order = 1;
            return GetItemsString(Common.Constantes.CSCRLF);
        }

        /// <summary>
        /// Also tags each discount "IDE" and numbers it from Descuentos.Count + 1.
        /// </summary>
        public void AddDescuento(DescuentoItemNota descuento)
        {
            descuento.Identifier = "IDE";
            descuento.Order = Descuentos.Count + 1;
            Descuentos.AddElement(descuento);
        }

        public void AddImpuesto(ImpuestoItem impuesto)
        {
            impuesto.Order = Impuestos.Count + 1;
            Impuestos.AddElement(impuesto);
        }

    }
}
