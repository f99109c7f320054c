/*
 * Checks the flat-text writers of the typed documents. The builder methods fill an invoice, a
 * debit note, a retention, a perception and a dispatch guide, and they set text elements by
 * reflection. Each test compares GetText with an exact expected text made of CRLF-joined lines.
 * The last test checks the EntityMappingException that GetText throws, whose message names the
 * class path and the field that failed. The fields a builder leaves unset still take their place
 * in the output as empty slots, which is why many lines have runs of empty separators.
 */
using System;
using Common.Entities;
using Garreren.FEPE.PreSC.Entities.PlanoStandard;
using Garreren.FEPE.PreSC.Entities.PlanoStandard.Documents;
using Garreren.FEPE.PreSC.Entities.PlanoStandard.Segments;
using Garreren.FEPE.PreSC.Exceptions;
using Xunit;
using D21 = Garreren.FEPE.PreSC.Entities.PlanoStandard.Documents21;
using S21 = Garreren.FEPE.PreSC.Entities.PlanoStandard.Segments21;
using GR = Garreren.FEPE.PreSC.Entities.PlanoStandard.Segments21.DespatchAdvice;

namespace Garreren.Tests
{
    // Flat text of the typed documents (UBL 2.0 layout: UNA/UNB header and comma records; 2.1: "|" records).
    public class PlanoStandardTests
    {
        // Sets the Value of each named string/decimal/int element: "Name=value".
        internal static T Set<T>(T segment, params string[] values)
        {
            // Each entry is split at its first '=', so a value may itself contain '='. An entry
            // with no '=' makes Substring throw. A property name that does not exist gives null
            // and then fails at GetValue. The text is assigned as-is through the element's Value
            // property, so date and enum elements are set directly in the builders instead.
            foreach (var nv in values)
            {
                var i = nv.IndexOf('=');
                var element = segment.GetType().GetProperty(nv.Substring(0, i)).GetValue(segment);
                element.GetType().GetProperty("Value").SetValue(element, nv.Substring(i + 1));
            }
            return segment;
        }

        /// <summary>
        /// Lines are joined with CRLF and there is no trailing newline, which matches what GetText
        /// returns.
        /// </summary>
        static string Lines(params string[] lines) => string.Join("\r\n", lines);

        /// <summary>
        /// The invoice has two items, each with a value of 100.00 and 18.00 IGV. Its totals are
        /// consistent: 2 × 100.00 = 200.00, 2 × 18.00 = 36.00, and 200.00 + 36.00 = 236.00.
        /// </summary>
        internal static FEPE_Factura Factura()
        {
            var f = new FEPE_Factura();
            f.UNB2.TipoDocumento.Value = FEPE_Document_Enums.Tipo_Documento.Factura_01;
            f.UNB2.FechaEmisionDocumento.Value = new DateTime(2024, 3, 5);
            Set(f.UNB2, "NumeroDocumento=F001-00000123", "TipoMoneda=PEN", "NumeroDocumentoEmisor=20100000001",
                "RazonSocialEmisor=EMISOR SAC", "TipoDocumentoReceptor=6", "NumeroDocumentoReceptor=20512345678",
                "RazonSocialReceptor=CLIENTE SA", "TotalNeto=200.00", "TotalImpuestos=36.00", "TotalImporte=236.00",
                "NumeroResolucionSUNAT=034-005-0005315", "HoraEmisionFactura=09:30:00");
            f.Notas.AddElement(Set(new Nota { Order = 1 }, "Codigo=1000", "Texto=Gracias por su compra"));
            f.Leyendas.AddElement(Set(new Leyenda { Order = 1 }, "Codigo=1000", "Texto=DOSCIENTOS TREINTA Y SEIS CON 00/100 SOLES"));
            var referencia = Set(new ReferenciaAdicional { Order = 1 }, "NumeroDocumento=OC-77", "TipoDocumento=99");
            referencia.FechaEmision.Value = new DateTime(2024, 3, 1);
            f.ReferenciasAdicionales.AddElement(referencia);
            f.Descuentos.AddElement(Set(new Descuento { Order = 1 }, "EsCargo=false", "Codigo=00", "Importe=0.00"));
            f.Impuestos.AddElement(Set(new ImpuestoDocumento { Order = 1 }, "IdTributo=1000", "NombreTributo=IGV", "CodigoTipoTributo=VAT", "Importe=36.00"));
            for (int n = 1; n <= 2; n++)
            {
                var item = new Item_Factura { Order = n };
                Set(item.Item, "NumeroItem=" + n, "UnidadMedida=NIU", "Cantidad=1", "Valor=100.00", "Descripcion=Producto " + n,
                    "ValorUnitario=100.00", "CodigoEmisor=P" + n, "CodigoPrecio=01", "ValorPrecio=118.00", "CodigoProductoSunat=43211503",
                    "NumeroPlacaVehiculo=ABC-123", "NumeroContrato=C1", "CodigoProductoGS1=7751234567890", "TipoEstructuraGTIN=GTIN-13");
                item.AddImpuesto(Set(new ImpuestoItem(), "ImporteTotal=18.00", "ImporteExplicito=18.00", "TipoAfectacionIGV=10",
                    "CategoriaTributo=1000", "NombreTributo=IGV", "CodigoTipoTributo=VAT"));
                f.Items.AddElement(item);
            }
            // Only the first item gets a discount. Its IDE line therefore appears between that
            // item's ITE and IIM lines, and the second item has no IDE line.
            f.Items.GetElement(1).AddDescuento(Set(new Descuento(), "EsCargo=false", "Codigo=00", "Importe=5.00", "Porcentaje=5"));
            return f;
        }

        [Fact]
        public void FacturaWritesTheFlatText()
        {
            // One slot between NumeroContrato and the GS1 code is empty because that element is
            // left unset in the builder.
            string item(int n) => "ITE," + n + ",NIU,1,100.00,Producto " + n + ",100.00,P" + n + ",01,118.00,43211503,ABC-123,C1,,7751234567890,GTIN-13";
            // UNA comes first. The UNB fields are joined with '+', and dates are written as
            // yyyy-MM-dd. Some UNB values are not set by the builder but appear anyway. The
            // records follow in a fixed order: NOT, LEY, REF, CYD, IMP, and then each item with
            // its IDE and IIM lines. An unset Porcentaje leaves CYD ending with an empty field.
            Assert.Equal(Lines(
                "UNA+",
                "UNB+PROCESAMIENTO+2.0+1.0++01+F001-00000123+2024-03-05+PEN+20100000001+6++EMISOR SAC++++++++20512345678+6+CLIENTE SA++200.00+36.00++++236.00+++1++++++034-005-0005315+++2005+++3001++++09:30:00+++++++",
                "NOT,1000,Gracias por su compra",
                "LEY,1000,DOSCIENTOS TREINTA Y SEIS CON 00/100 SOLES",
                "REF,OC-77,99,2024-03-01",
                "CYD,false,00,,0.00,",
                "IMP,1000,IGV,VAT,36.00",
                item(1), "IDE,false,00,,5.00,5", "IIM,18.00,,18.00,,10,,1000,IGV,VAT",
                item(2), "IIM,18.00,,18.00,,10,,1000,IGV,VAT"), Factura().GetText());
        }

        /// <summary>
        /// A debit note for invoice F001-00000123. It sets no receptor document number, and it uses
        /// the notes' own emission-time element rather than the invoice's.
        /// </summary>
        internal static FEPE_Nota Nota()
        {
            var n = new FEPE_Nota();
            n.UNB2.TipoDocumento.Value = FEPE_Document_Enums.Tipo_Documento.Nota_Debito_08;
            n.UNB2.FechaEmisionDocumento.Value = new DateTime(2024, 3, 6);
            Set(n.UNB2, "NumeroDocumento=FD01-00000007", "TipoMoneda=PEN", "NumeroDocumentoEmisor=20100000001",
                "RazonSocialEmisor=EMISOR SAC", "TipoDocumentoReceptor=6", "RazonSocialReceptor=CLIENTE SA", "TotalNeto=10.00",
                "TotalImpuestos=1.80", "TotalImporte=11.80", "NumeroResolucionSUNAT=034-005-0005315", "HoraEmisionNotas=10:15:00");
            n.Motivos.AddElement(Set(new Motivo { Order = 1 }, "NumeroDocumento=F001-00000123", "CodigoMotivo=01", "Descripcion=Intereses por mora"));
            var doc = Set(new DocumentoReferencia { Order = 1 }, "NumeroDocumento=F001-00000123");
            doc.TipoDocumento.Value = FEPE_Document_Enums.Tipo_Documento.Factura_01;
            n.DocumentosReferencia.AddElement(doc);
            var referencia = Set(new ReferenciaAdicional { Order = 1 }, "NumeroDocumento=OC-77", "TipoDocumento=99");
            referencia.FechaEmision.Value = new DateTime(2024, 3, 1);
            n.ReferenciasAdicionales.AddElement(referencia);
            n.Impuestos.AddElement(Set(new ImpuestoDocumento { Order = 1 }, "IdTributo=1000", "NombreTributo=IGV", "CodigoTipoTributo=VAT", "Importe=1.80"));
            var item = new Item_Nota { Order = 1 };
            Set(item.Item, "NumeroItem=1", "UnidadMedida=ZZ", "Cantidad=1", "Valor=10.00", "Descripcion=Intereses", "InformacionAdicional=Marzo",
                "ValorUnitario=10.00", "CodigoEmisor=INT", "CodigoPrecio=01", "ValorPrecio=11.80", "CodigoProductoSunat=84121500",
                "NumeroContrato=C1", "CodigoProductoGS1=7751234567890", "TipoEstructuraGTIN=GTIN-13");
            n.Items.AddElement(item);
            return n;
        }

        [Fact]
        public void NotaHidesTheInvoiceFields()
        {
            var n = Nota();
            // The note's UNB line has a different slot layout from the invoice's. REF writes only
            // the number and type and drops the date that was set. DOC writes the type after the
            // number, followed by two empty fields.
            Assert.Equal(Lines(
                "UNA+",
                "UNB+PROCESAMIENTO+2.0+1.0+08+FD01-00000007+2024-03-06+PEN+20100000001+6++EMISOR SAC+++++++++6+CLIENTE SA+10.00+1.80+++11.80+++1++++034-005-0005315++++2005+++10:15:00+",
                "MOT,F001-00000123,01,Intereses por mora",
                "REF,OC-77,99",
                "DOC,F001-00000123,01,,",
                "IMP,1000,IGV,VAT,1.80",
                "ITE,1,ZZ,1,10.00,Intereses,Marzo,10.00,INT,01,11.80,84121500,C1,,7751234567890,GTIN-13"), n.GetText());
            // References numbered 1 and 3: the guide that follows them still drops its date.
            n = Nota();
            n.ReferenciasAdicionales.AddElement(Set(new ReferenciaAdicional { Order = 3 }, "NumeroDocumento=OC-78", "TipoDocumento=99"));
            var guia = Set(new GuiaRemision { Order = 1 }, "NumeroGuia=T001-00000001", "TipoDocumentoReferencia=09");
            guia.FechaEmision.Value = new DateTime(2024, 3, 2);
            n.Guias.AddElement(guia);
            // Looking for CRLF on both sides makes sure REM is a whole line in the middle of the
            // text that ends right after the type code, with no date.
            Assert.Contains("\r\nREM,T001-00000001,09\r\n", n.GetText());
        }

        /// <summary>
        /// A retention of 3% on a 1000.00 invoice: 1000.00 × 0.03 = 30.00 retained, and 1000.00 −
        /// 30.00 = 970.00 paid.
        /// </summary>
        internal static FEPE_Retention Retention()
        {
            var r = new FEPE_Retention();
            r.Encabezado.FechaEmisionComprobante.Value = new DateTime(2024, 3, 7);
            Set(r.Encabezado, "IdentificacionEmpresaCompradora=20100000001", "IdentificacionEmpresaProveedora=20512345678", "TipoAccion=1",
                "NumeroUnicoComprobante=R001-00000001", "NumeroResolucionSunat=034-005-0005315", "CodigoPlantilla=RET");
            Set(r.InformacionEmisor, "NumeroDocumentoIdentificacion=20100000001", "RazonSocial=EMISOR SAC");
            Set(r.InformacionProveedor, "NumeroDocumentoIdentificacion=20512345678", "RazonSocial=PROVEEDOR SA");
            Set(r.DatosRetencionComprobante, "ValorTasaRetencion=3", "ImporteTotalRetenido=30.00", "ImporteTotalPagado=970.00");
            r.Notas.AddElement(Set(new Nota { Order = 1 }, "Texto=Retención del 3%"));
            var ri = new Item_Retencion { Order = 1 };
            ri.DatosComprobanteRelacionado.TipoDocumento.Value = FEPE_Document_Enums.Tipo_Documento.Factura_01;
            ri.DatosComprobanteRelacionado.FechaEmision.Value = new DateTime(2024, 3, 1);
            Set(ri.DatosComprobanteRelacionado, "NumeroDocumento=F001-00000123", "ImporteTotal=1000.00", "MonedaImporteTotal=PEN");
            ri.DatosPago.Fecha.Value = new DateTime(2024, 3, 7);
            Set(ri.DatosPago, "Numero=1", "ImporteSinRetencion=1000.00", "CodigoMoneda=PEN");
            ri.DatosRetencion.FechaRetenido.Value = new DateTime(2024, 3, 7);
            Set(ri.DatosRetencion, "ImporteRetenido=30.00", "ImportePagado=970.00");
            r.Items.AddElement(ri);
            return r;
        }

        /// <summary>
        /// A perception of 2% on a 1000.00 USD invoice: 20.00 is collected, 1020.00 is charged, and
        /// the item carries a USD to PEN exchange rate of 3.75.
        /// </summary>
        internal static FEPE_Perception Perception()
        {
            var p = new FEPE_Perception();
            p.Encabezado.FechaEmisionComprobante.Value = new DateTime(2024, 3, 9);
            Set(p.Encabezado, "IdentificacionEmpresaCompradora=20512345678", "IdentificacionEmpresaProveedora=20100000001", "TipoAccion=1",
                "NumeroUnicoComprobante=P001-00000001", "NumeroResolucionSunat=034-005-0005315", "CodigoPlantilla=PER");
            Set(p.InformacionEmisor, "NumeroDocumentoIdentificacion=20100000001", "RazonSocial=EMISOR SAC");
            Set(p.InformacionCliente, "NumeroDocumentoIdentificacion=20512345678", "TipoDocumentoIdentificacion=6", "RazonSocial=CLIENTE SA");
            Set(p.DatosPercepcionComprobante, "RegimenPercepcion=01", "ValorTasaPercepcion=2", "ImporteTotalPercibido=20.00", "ImporteTotalCobrado=1020.00");
            var pi = new Item_Percepcion { Order = 1 };
            pi.DatosComprobanteRelacionado.TipoDocumento.Value = FEPE_Document_Enums.Tipo_Documento.Factura_01;
            pi.DatosComprobanteRelacionado.FechaEmision.Value = new DateTime(2024, 3, 1);
            Set(pi.DatosComprobanteRelacionado, "NumeroDocumento=F001-00000124", "ImporteTotal=1000.00", "MonedaImporteTotal=USD");
            pi.DatosCobro.Fecha.Value = new DateTime(2024, 3, 9);
            Set(pi.DatosCobro, "Numero=1", "ImporteSinPercepcion=1000.00", "CodigoMoneda=USD");
            pi.DatosPercepcion.FechaPercepcion.Value = new DateTime(2024, 3, 9);
            Set(pi.DatosPercepcion, "ImportePercibido=20.00", "ImporteCobrar=1020.00");
            Set(pi.TipoCambio, "CodigoMonedaOrigen=USD", "CodigoMonedaDestino=PEN", "ValorAplicado=3.75");
            p.Items.AddElement(pi);
            return p;
        }

        [Fact]
        public void RetentionAndPerceptionWriteTheirFlatText()
        {
            var r = Retention();
            // The leading code on ENC (20 here, 40 for the perception), the 2.0,1.0 pair and the
            // R020/P040 field are written without the builder setting them. The same holds for the
            // 6 and PE on EMI and the PEN currencies on DAT. They differ between the two
            // documents, so they depend on the document class.
            Assert.Equal(Lines(
                "ENC,20,20100000001,20512345678,1,,R001-00000001,2024-03-07,034-005-0005315,RET,,,,2.0,1.0,,R020,,",
                "EMI,20100000001,6,EMISOR SAC,,,,,,,,PE",
                "PRO,20512345678,6,PROVEEDOR SA,,,,,,,,PE",
                "DAT,01,3,30.00,PEN,970.00,PEN,,,",
                "NOT,,Retención del 3%",
                "CRE,01,F001-00000123,2024-03-01,1000.00,PEN",
                "PAG,2024-03-07,1,1000.00,PEN",
                "DRE,30.00,PEN,2024-03-07,970.00,PEN"), r.GetText());

            var p = Perception();
            // The perception writes an IAD line with an empty value even though the builder adds
            // nothing for it. Its TCA line leaves the last slot empty.
            Assert.Equal(Lines(
                "ENC,40,20512345678,20100000001,1,,P001-00000001,2024-03-09,034-005-0005315,PER,,,,2.0,1.0,,P040,,",
                "EMI,20100000001,6,EMISOR SAC,,,,,,,,PE",
                "CLI,20512345678,6,CLIENTE SA,,,,,,,,",
                "DAT,01,2,20.00,PEN,1020.00,PEN,,,",
                "IAD,",
                "CRE,01,F001-00000124,2024-03-01,1000.00,USD",
                "DCO,2024-03-09,1,1000.00,USD",
                "DPE,20.00,PEN,2024-03-09,1020.00,PEN",
                "TCA,USD,PEN,3.75,"), p.GetText());
        }

        /// <summary>
        /// A DEB segment with Order 1 and the given transfer mode.
        /// </summary>
        static GR.DEB Deb(string modalidad) => Set(new GR.DEB { Order = 1 }, "ModalidadTraslado=" + modalidad);

        internal static D21.FEPE_Guia_De_Remision Guia(bool withItems)
        {
            var g = new D21.FEPE_Guia_De_Remision();
            // Type code 9 is set by a cast and written as 09 in the CAB line.
            g.CAB.TipoDeDocumento.Value = (FEPE_Document_Enums.Tipo_Documento)9;
            g.CAB.FechaEmision.Value = new DateTime(2024, 3, 8);
            Set(g.CAB, "NumeroSerieCorrelativo=T001-00000001");
            g.AddNota(Set(new Nota(), "Texto=Entregar en almacén"));
            Set(g.REM, "NumeroDocumentoIdentidad=20100000001", "TipoDocumentoIdentidad=6", "Denominacion=EMISOR SAC");
            Set(g.DES, "NumeroDocumentoIdentidad=20512345678", "TipoDocumentoIdentidad=6", "Denominacion=CLIENTE SA");
            Set(g.DEA, "MotivoTraslado=01", "PesoBruto=12.5", "UnidadMedida=KGM");
            var deb = Deb("02");
            deb.FechaInicioTraslado.Value = new DateTime(2024, 3, 8);
            g.DEB.AddElement(deb);
            Set(g.DDP, "UbigeoLlegada=150101", "DireccionCompletaLlegada=AV. LIMA 123", "UbigeoPartida=150102", "DireccionCompletaPartida=JR. CUSCO 456");
            g.TPV.AddElement(Set(new GR.TPV { Order = 1 }, "NumeroDocumentoIdentidad=20100000001", "TipoDocumentoIdentidad=6", "Denominacion=EMISOR SAC",
                "PlacaVehiculo=ABC123", "NumeroDocumentoIdentidadConductor=12345678", "TipoDocumentoIdentidadConductor=1"));
            // Without items the ITE section stays empty. The last test uses that to get the
            // required-section error.
            if (withItems)
                g.ITE.AddElement(Set(new GR.ITE { Order = 1 }, "ID=1", "LineaID=1", "Cantidad=5", "UnidadMedida=NIU", "Descripcion=Cajas"));
            return g;
        }

        [Fact]
        public void Documents21WriteCabAndEmiRecords()
        {
            // The 2.1 documents use "|" as the separator and take their segments through Add*
            // methods, not AddElement.
            var f = new D21.FEPE_Factura();
            f.CAB.TipoDocumento.Value = FEPE_Document_Enums.Tipo_Documento.Factura_01;
            f.CAB.FechaEmision.Value = new DateTime(2024, 3, 5);
            Set(f.CAB, "SerieCorrelativo=F001-00000123", "TipoMoneda=PEN", "TotalValorVenta=100.00", "MontoTotalImpuestos=18.00",
                "ImporteTotalCargos=0.00", "ImporteTotalAPagar=118.00");
            var n = new D21.FEPE_Nota();
            n.CAB.TipoDocumento.Value = FEPE_Document_Enums.Tipo_Documento.Nota_Debito_08;
            n.CAB.FechaEmision.Value = new DateTime(2024, 3, 6);
            Set(n.CAB, "SerieCorrelativo=FD01-00000007", "TipoMoneda=PEN", "MontoTotalImpuestos=1.80", "ImporteTotalCargos=0.00", "ImporteTotalAPagar=11.80");
            n.AddMotivo(Set(new S21.MOT(), "CodigoTipoNota=01", "Motivo=Intereses por mora"));
            n.AddNota(Set(new Nota(), "Texto=Pago fuera de plazo"));
            // Both documents get the same EMI, REC, LEY and IMP segments, so one expected text
            // serves for both.
            foreach (D21.FEPE_Document d in new D21.FEPE_Document[] { f, n })
            {
                d.AddEmisor(Set(new S21.EMI(), "RUCEmisor=20100000001", "TipoDocumentoEmisor=6", "RazonSocialEmisor=EMISOR SAC"));
                d.AddReceptor(Set(new S21.REC(), "IDReceptor=1", "RUCReceptor=20512345678", "TipoDocumentoReceptor=6", "NombreReceptor=CLIENTE SA"));
                d.AddLeyenda(Set(new Leyenda(), "Codigo=1000", "Texto=SON CIENTO DIECIOCHO SOLES"));
                d.AddImpuesto(Set(new S21.IMP(), "TotalVenta=100.00", "ImporteExplicito=18.00", "CatalogoSunat=1000", "NombreTributo=IGV", "CodigoTipoTributo=VAT"));
            }
            var fi = new S21.ITE_Factura();
            Set(fi.ITE, "UnidadMedida=NIU", "CantidadUnidad=1", "ValorVenta=100.00", "DescripcionVenta=Producto", "ValorUnitario=100.00", "CodigoPrecio=01", "Precio=118.00");
            fi.AddIIM(Set(new S21.IIM(), "ImporteTotalTributo=18.00", "BaseImponible=100.00", "ImporteExplicitoTributar=18.00", "TipoAfectacionIGV=10", "CategoriaTributoSUNAT=S", "NombreTributo=IGV"));
            f.AddItem(fi);
            var ni = new S21.ITE_Nota();
            Set(ni.ITE, "UnidadMedida=ZZ", "CantidadUnidad=1", "ValorVenta=100.00", "DescripcionVenta=Intereses", "ValorUnitario=100.00", "CodigoPrecio=01", "Precio=118.00");
            ni.AddIIM(Set(new S21.IIM(), "ImporteTotalTributo=18.00", "BaseImponible=100.00", "ImporteExplicitoTributar=18.00", "TipoAfectacionIGV=10", "CategoriaTributoSUNAT=S", "NombreTributo=IGV"));
            n.AddItem(ni);
            // The constant holds a CRLF inside it, so it stands for the EMI and REC lines in a
            // single Lines argument.
            const string emiRecLeyImp = "EMI|20100000001|6||EMISOR SAC|||||||\r\nREC|1|20512345678|6|CLIENTE SA|||||||||||";
            const string iim = "IIM|18.00|100.00|18.00||10||S|IGV|";
            // The record order is fixed by the document, not by the order of the Add calls. For
            // example, the note's NOT was added before EMI but is written after REC. The item
            // number 1 appears without being set. The note's CAB leaves the sale-total slot empty
            // because that element is unset.
            Assert.Equal(Lines(
                "CAB|2.1|2.0|01|F001-00000123|2024-03-05||PEN|100.00|18.00|||0.00||118.00||0||||||||||",
                emiRecLeyImp, "LEY|1000|SON CIENTO DIECIOCHO SOLES", "IMP||100.00|18.00|1000|IGV|VAT",
                "ITE|1|NIU|1|100.00|Producto|100.00|||||01|118.00", iim), f.GetText());
            Assert.Equal(Lines(
                "CAB|2.1|2.0|08|FD01-00000007|2024-03-06||PEN||1.80|||0.00||11.80||0||||||||||",
                "MOT|01|Intereses por mora", emiRecLeyImp, "NOT||Pago fuera de plazo", "LEY|1000|SON CIENTO DIECIOCHO SOLES", "IMP||100.00|18.00|1000|IGV|VAT",
                "ITE|1|ZZ|1|100.00|Intereses|100.00|||||01|118.00", iim), n.GetText());
            // The guide's CAB starts with 2.1|1.0 and puts the number before the date and the
            // type.
            Assert.Equal(Lines(
                "CAB|2.1|1.0|T001-00000001|2024-03-08||09||||",
                "NOT||Entregar en almacén",
                "REM|20100000001|6|EMISOR SAC|||||||",
                "DES|20512345678|6|CLIENTE SA||||||||",
                "DEA|01|||12.5|KGM|",
                "DEB|02|2024-03-08|",
                "DDP|150101|AV. LIMA 123|150102|JR. CUSCO 456|",
                "TPV|20100000001|6|EMISOR SAC|ABC123|12345678|1||",
                "ITE|1|1|5|NIU|Cajas||"), Guia(true).GetText());
            // A guía without provider data writes the same text when asked again.
            var g = Guia(true);
            Assert.Equal(g.GetText(), g.GetText());
        }

        [Fact]
        public void MissingOrMalformedFieldsAreRefusedNamingTheField()
        {
            // The message lists the document class, then each nested class down to the element,
            // then the field name, then the error text, all separated by CRLF.
            const string factura = "Garreren.FEPE.PreSC.Entities.PlanoStandard.Documents.FEPE_Factura\r\n";
            var f = Factura();
            // A required field set to null is reported as obligatory.
            f.UNB2.RazonSocialReceptor.Value = null;
            Assert.Equal(factura + "Common.Entities.UNB2\r\nRazonSocialReceptor\r\nEl campo es obligatorio.",
                Assert.Throws<EntityMappingException>(() => f.GetText()).Message);
            // An element whose Order differs from its declaration place is still named right.
            f = Factura();
            // Breaking a field of the second item puts both Item_Factura and Item in the path.
            f.Items.GetElement(2).Item.CodigoProductoSunat.Value = null;
            Assert.Equal(factura + "Garreren.FEPE.PreSC.Entities.PlanoStandard.Item_Factura\r\nGarreren.FEPE.PreSC.Entities.PlanoStandard.Item\r\n"
                + "CodigoProductoSunat\r\nEl campo es obligatorio.", Assert.Throws<EntityMappingException>(() => f.GetText()).Message);
            f = Factura();
            // This number is 14 characters long, one more than F001-00000123, and it fails the
            // format and length check. Only the end of the message is asserted.
            f.UNB2.NumeroDocumento.Value = "F001-000001234";
            Assert.EndsWith("\r\nNumeroDocumento\r\nEl campo no es válido, no cumple con el formato y/o excede el tamaño permitido.",
                Assert.Throws<EntityMappingException>(() => f.GetText()).Message);
            f = Factura();
            // A comma as the decimal mark fails the numeric check. This message ends with a space,
            // and the exact comparison must keep it.
            f.Impuestos.GetElement(1).Importe.Value = "36,00";
            Assert.Equal(factura + "Garreren.FEPE.PreSC.Entities.PlanoStandard.ImpuestoDocumento\r\nImporte\r\n"
                + "El campo no es válido, debe ser numérico y/o excede el tamaño permitido. ", Assert.Throws<EntityMappingException>(() => f.GetText()).Message);
            // A required section left empty: the guía's items (its unset NOT and REF come first).
            Assert.Equal("La sección ITE es obligatoria.", Assert.Throws<EntityMappingException>(() => Guia(false).GetText()).Message);
            // An import transfer without its DAM entries.
            var g = Guia(true);
            // With transfer reason 08 the DAM section becomes required. This message has no final
            // period, unlike the ITE one.
            g.DEA.MotivoTraslado.Value = "08";
            Assert.Equal("La sección DAM es obligatoria", Assert.Throws<EntityMappingException>(() => g.GetText()).Message);
        }
    }
}
