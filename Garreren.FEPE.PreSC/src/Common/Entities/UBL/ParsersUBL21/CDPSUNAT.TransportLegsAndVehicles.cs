/*
 * Turns ERP records mapped to SUNAT sections into UBL 2.1 transport structures: a list of shipment
 * legs, the vehicle equipment and load dimensions of one invoice line, and the related-document
 * reference of the invoice. Each method first calls FiltrarListas, which fills the shared fields
 * mapeosSeccion and camposSUNATSeccion. The later calls in the same method read those fields, so
 * FiltrarListas must come first, and each method overwrites what the previous one left there. Each
 * method then asks GetCantidadRegistros for the number of records, returns early on zero, and
 * walks every mapped field of the section. A field whose lookup reported errors is added to
 * Errores; otherwise its values are spread over the records, and a field with fewer values than
 * records repeats its first value for all of them.
 */
using Common.Entities.Esquema;
using Common.Entities.Mapeo;
using Common.Entities.Parser;
using Common.Support;
using System;
using System.Collections.Generic;
using System.Linq;
using UBL21;

namespace Common.Entities.UBL.ParsersUBL21
{
    public partial class CDPSUNAT
    {
        #region Methods

        /// <summary>
        /// Returns one ShipmentType per record, filled from the leg fields. A record for which no
        /// field had a non-empty value stays null in the returned list, and the list is empty when
        /// the section has no records.
        /// </summary>
        protected List<ShipmentType> FillRegistrosItemsDetalleTramos(Constantes.SECCIONES_SUNAT seccion, ERPRecords erpSubrecords)
        {
            ShipmentType[] response;
            List<ShipmentType> tramos = new List<ShipmentType>();
            // Must run before GetCantidadRegistros and GetValoresCampoSUNAT, which read the two
            // fields it fills for this section.
            FiltrarListas(seccion.ToString(), out mapeosSeccion, out camposSUNATSeccion);
            int cantidadRegistros = GetCantidadRegistros(mapeosSeccion, camposSUNATSeccion, erpSubrecords);
            // With no records there is nothing to build, so the empty list is returned and Errores
            // is left unchanged.
            if (cantidadRegistros == 0) return tramos;

            // Slots start null and are created by the first field that has a non-empty value for
            // that record.
            response = new ShipmentType[cantidadRegistros];
            foreach (CampoSUNAT campoSUNAT in camposSUNATSeccion)
            {
                CampoSUNATErrores errores = new CampoSUNATErrores();
                // A fresh errores per field keeps one bad field from stopping the others; it is
                // passed by ref so the lookup can fill it.
                List<string> valoresCampoSUNAT = GetValoresCampoSUNAT(cantidadRegistros, mapeosSeccion, campoSUNAT, erpSubrecords, ref errores);
                // An empty value list skips the field entirely, even if errores was filled; errors
                // are reported only when the list is non-empty.
                if (valoresCampoSUNAT.Count == 0)
                    continue;
                else if (errores.Count != 0)
                    Errores.AddRange(errores);
                else
                {
                    for (int i = 0; i < cantidadRegistros; i++)
                    {
                        int j = i;
                        // With fewer values than records, the first value is reused for every
                        // record. For example, 3 records and the single value "X" give j = 0 each
                        // time, so all three shipments receive "X". With at least as many values
                        // as records, record i takes value i.
                        if (valoresCampoSUNAT.Count < cantidadRegistros) j = 0;

                        // Each field creates the shipment and consignment it needs when they are
                        // missing, so the fields can be processed in any camposSUNATSeccion order.
                        switch (campoSUNAT.Campo)
                        {
                            // Origin and destination are stored as location IDs tagged with the
                            // PE:INEI Ubigeos scheme. Each goes on its own planned transport event
                            // of the consignment: pickup for the origin, delivery for the
                            // destination.
                            case "PUNTO_ORIGEN_TTR":
                                if (!string.IsNullOrEmpty(valoresCampoSUNAT[j]))
                                {
                                    if (response[i] == null) response[i] = new ShipmentType();

                                    if (response[i].Consignment == null) response[i].Consignment = new ConsignmentType();
                                    if (response[i].Consignment.PlannedPickupTransportEvent == null)
                                        response[i].Consignment.PlannedPickupTransportEvent = new TransportEventType();
                                    if (response[i].Consignment.PlannedPickupTransportEvent.Location == null)
                                        response[i].Consignment.PlannedPickupTransportEvent.Location = new LocationType1();
                                    response[i].Consignment.PlannedPickupTransportEvent.Location.ID = new IDType()
                                    {
                                        Value = valoresCampoSUNAT[j],
                                        schemeAgencyName = "PE:INEI",
                                        schemeName = "Ubigeos"
                                    };
                                }
                                break;

                            case "IDENTIFICADOR_SERVICIO_TTR":
                                if (!string.IsNullOrEmpty(valoresCampoSUNAT[j]))
                                {
                                    if (response[i] == null) response[i] = new ShipmentType();
                                    // The service identifier goes on the shipment itself, not on
                                    // its consignment, so this case needs no consignment to exist.
                                    response[i].ID = new IDType()
                                    {
                                        Value = valoresCampoSUNAT[j]
                                    };
                                }
                                break;

                            case "PUNTO_DESTINO_TTR":
                                if (!string.IsNullOrEmpty(valoresCampoSUNAT[j]))
                                {
                                    if (response[i] == null) response[i] = new ShipmentType();
                                    if (response[i].Consignment == null) response[i].Consignment = new ConsignmentType();
                                    if (response[i].Consignment.PlannedDeliveryTransportEvent == null)
                                        response[i].Consignment.PlannedDeliveryTransportEvent = new TransportEventType();
                                    if (response[i].Consignment.PlannedDeliveryTransportEvent.Location == null)
                                        response[i].Consignment.PlannedDeliveryTransportEvent.Location = new LocationType1();
                                    response[i].Consignment.PlannedDeliveryTransportEvent.Location.ID = new IDType()
                                    {
                                        Value = valoresCampoSUNAT[j],
                                        schemeAgencyName = "PE:INEI",
                                        schemeName = "Ubigeos"
                                    };
                                }
                                break;

                            case "DESCRIPCION_TTR":
                                if (!string.IsNullOrEmpty(valoresCampoSUNAT[j]))
                                {
                                    // Each shipment holds a one-slot array with its own
                                    // description.
                                    if (response[i] == null) response[i] = new ShipmentType();
                                    if (response[i].Consignment == null) response[i].Consignment = new ConsignmentType();
                                    // The array is created only when absent. An existing array
                                    // keeps its length, and only its first slot is overwritten.
                                    if (response[i].Consignment.CarrierServiceInstructions == null) response[i].Consignment.CarrierServiceInstructions = new CarrierServiceInstructionsType[1];
                                    response[i].Consignment.CarrierServiceInstructions[0] = new CarrierServiceInstructionsType()
                                    {
                                        Value = valoresCampoSUNAT[j]
                                    };
                                }
                                break;

                            case "IDENTIFICADOR_TTR":
                                if (!string.IsNullOrEmpty(valoresCampoSUNAT[j]))
                                {
                                    if (response[i] == null) response[i] = new ShipmentType();
                                    if (response[i].Consignment == null) response[i].Consignment = new ConsignmentType();
                                    // The leg identifier is written as the consignment ID,
                                    // separate from the shipment ID set by
                                    // IDENTIFICADOR_SERVICIO_TTR.
                                    response[i].Consignment.ID = new IDType()
                                    {
                                        Value = valoresCampoSUNAT[j]
                                    };
                                }
                                break;

                            case "CANTIDAD_TTR":
                                if (!string.IsNullOrEmpty(valoresCampoSUNAT[j]))
                                {
                                    if (response[i] == null) response[i] = new ShipmentType();
                                    if (response[i].Consignment == null) response[i].Consignment = new ConsignmentType();
                                    // This replaces the whole DeliveryTerms with a fresh amount
                                    // whose currency comes from TipoMoneda. A currency set earlier
                                    // for the same shipment by TIPO_MONEDA_TTR is therefore
                                    // replaced; if TIPO_MONEDA_TTR is processed after this case,
                                    // its currency replaces TipoMoneda instead.
                                    response[i].Consignment.DeliveryTerms = new DeliveryTermsType()
                                    {
                                        Amount = new AmountType1()
                                        {
                                            Value = valoresCampoSUNAT[j].ToDecimal(),
                                            currencyID = TipoMoneda
                                        }
                                    };
                                }
                                break;

                            // GetMonedaCurrencyCode converts the field's text into the currency
                            // code written on the amount.
                            case "TIPO_MONEDA_TTR":
                                if (!string.IsNullOrEmpty(valoresCampoSUNAT[j]))
                                {
                                    // A missing shipment, consignment, DeliveryTerms or Amount is
                                    // created before the currency is set.
                                    if (response[i] == null) response[i] = new ShipmentType();
                                    // A missing consignment is created already holding
                                    // DeliveryTerms and an empty Amount, so the two checks below
                                    // only act on a consignment that already existed.
                                    if (response[i].Consignment == null)
                                        response[i].Consignment = new ConsignmentType()
                                        {
                                            DeliveryTerms = new DeliveryTermsType
                                            {
                                                Amount = new AmountType1()
                                            }
                                        };
                                    if (response[i].Consignment.DeliveryTerms == null) response[i].Consignment.DeliveryTerms = new DeliveryTermsType();
                                    if (response[i].Consignment.DeliveryTerms.Amount == null) response[i].Consignment.DeliveryTerms.Amount = new AmountType1();
                                    // Only currencyID changes here, so an Amount value already set
                                    // by CANTIDAD_TTR is kept.
                                    response[i].Consignment.DeliveryTerms.Amount.currencyID = GetMonedaCurrencyCode(valoresCampoSUNAT[j]);
                                }
                                break;
                        }
                    }
                }
            }
            // Null slots are copied too, so the result has exactly cantidadRegistros entries.
            tramos.AddRange(response);
            return tramos;
        }

        /// <summary>
        /// Fills the vehicle data of invoice line k. The line's Delivery array gets at least one
        /// delivery per record, and the equipment of every record plus two load dimensions end up
        /// on the transport handling unit of the line's first delivery. invoiceLines must hold an
        /// element at index k.
        /// </summary>
        protected void FillRegistrosItemsDetalleVehiculos(Constantes.SECCIONES_SUNAT seccion, ERPRecords erpSubrecords, List<InvoiceLineType> invoiceLines, int k)
        {
            // i stays 0 and is used below as the index of the first delivery and of the first
            // handling unit.
            int i = 0;
            TransportHandlingUnitType transportHandling = new TransportHandlingUnitType();
            // transportHandling is a scratch holder: only its two arrays are copied onto the
            // invoice line at the end.
            List<TransportEquipmentType> transportEquipments = new List<TransportEquipmentType>();
            List<DimensionType> dimensions = new List<DimensionType>();
            List<ShipmentType> tramos = new List<ShipmentType>();

            FiltrarListas(seccion.ToString(), out mapeosSeccion, out camposSUNATSeccion);
            int cantidadRegistros = GetCantidadRegistros(mapeosSeccion, camposSUNATSeccion, erpSubrecords);
            // Returning here leaves invoice line k untouched.
            if (cantidadRegistros == 0) return;

            // This first loop prepares every record's delivery, shipment, consignment and
            // equipment slot, so the field cases below can write to them without null checks.
            for (int j = 0; j < cantidadRegistros; j++)
            {
                if (invoiceLines[k].Delivery == null || invoiceLines[k].Delivery.Length <= j)
                {
                    // The Delivery array is given one slot per record when it is missing or
                    // shorter, keeping the deliveries the line already carries.
                    var deliveries = invoiceLines[k].Delivery;
                    // Array.Resize creates a new array when Delivery is null and copies existing
                    // entries otherwise; a Delivery already longer than cantidadRegistros is not
                    // shortened. For example, with 1 existing delivery and 3 records, the resize
                    // happens at j = 1 to length 3, and the old delivery stays at index 0.
                    Array.Resize(ref deliveries, cantidadRegistros);
                    invoiceLines[k].Delivery = deliveries;
                }
                // Existing deliveries, shipments and consignments are kept; only missing ones are
                // created.
                if (invoiceLines[k].Delivery[j] == null) invoiceLines[k].Delivery[j] = new DeliveryType();

                if (invoiceLines[k].Delivery[j].Shipment == null) invoiceLines[k].Delivery[j].Shipment = new ShipmentType();
                if (invoiceLines[k].Delivery[j].Shipment.Consignment == null) invoiceLines[k].Delivery[j].Shipment.Consignment = new ConsignmentType();

                // The TransportEquipment array is created once, and each pass fills its own index
                // with a TransportEquipmentType.
                if (transportHandling.TransportEquipment == null) transportHandling.TransportEquipment = new TransportEquipmentType[cantidadRegistros];
                // Each record gets a fresh TransportEquipmentType, so the cases below can assign
                // equipment fields by record index.
                transportHandling.TransportEquipment[j] = new TransportEquipmentType();
            }
            // The two dimension slots are shared by all records. Slot 0 takes
            // IDENTIFICADOR_ATRIBUTO_DTV and VALOR_CARGA_DTV; slot 1 takes CARGA_EFECTIVA_DTV and
            // VALOR_CARGA_TM_DTV.
            transportHandling.MeasurementDimension = new DimensionType[2];
            transportHandling.MeasurementDimension[0] = new DimensionType();
            transportHandling.MeasurementDimension[1] = new DimensionType();

            foreach (CampoSUNAT campoSUNAT in camposSUNATSeccion)
            {
                CampoSUNATErrores errores = new CampoSUNATErrores();
                // Values are read from erpSubrecords with the same lookup used for the legs.
                List<string> valoresCampoSUNAT = GetValoresCampoSUNAT(cantidadRegistros, mapeosSeccion, campoSUNAT, erpSubrecords, ref errores);
                if (valoresCampoSUNAT.Count == 0)
                    continue;
                else if (errores.Count != 0)
                    Errores.AddRange(errores);
                else
                {
                    for (int i1 = 0; i1 < cantidadRegistros; i1++)
                    {
                        int j = i1;
                        // The spreading rule is the same as for the legs. i1 indexes the record's
                        // equipment and delivery, while j indexes the value.
                        if (valoresCampoSUNAT.Count < cantidadRegistros) j = 0;

                        switch (campoSUNAT.Campo)
                        {
                            case "TIPO_CODIGO_DTV":
                                if (!string.IsNullOrEmpty(valoresCampoSUNAT[j]))
                                {
                                    // Each record's configuration code goes on its own equipment
                                    // entry, tagged with the PE:MTC list.
                                    transportHandling.TransportEquipment[i1].SizeTypeCode = new SizeTypeCodeType()
                                    {
                                        Value = valoresCampoSUNAT[j],
                                        listAgencyName = "PE:MTC",
                                        listName = "Configuracion Vehícular"
                                    };
                                }
                                break;

                            case "IDENTIFICADOR_ATRIBUTO_DTV":
                                if (!string.IsNullOrEmpty(valoresCampoSUNAT[j]))
                                {
                                    // Dimension fields write the same slot for every record, so
                                    // the last record's value wins. For example, 2 records with
                                    // values "A" and "B" leave AttributeID "B".
                                    transportHandling.MeasurementDimension[0].AttributeID = new AttributeIDType()
                                    {
                                        Value = valoresCampoSUNAT[j]
                                    };
                                }
                                break;

                            case "VALOR_CARGA_DTV":
                                if (!string.IsNullOrEmpty(valoresCampoSUNAT[j]))
                                {
                                    transportHandling.MeasurementDimension[0].Measure = new MeasureType1()
                                    {
                                        Value = valoresCampoSUNAT[j].ToDecimal(),
                                        unitCode = new UnitCodeContentType()
                                    };

                                    // The empty unit code created with the measure is replaced by
                                    // the code GetUnidadMedidaUnitCode gives for the fixed unit
                                    // "TNE".
                                    transportHandling.MeasurementDimension[0].Measure.unitCode = GetUnidadMedidaUnitCode("TNE");
                                }
                                break;

                            case "CARGA_EFECTIVA_DTV":
                                if (!string.IsNullOrEmpty(valoresCampoSUNAT[j]))
                                {
                                    transportHandling.MeasurementDimension[1].AttributeID = new AttributeIDType()
                                    {
                                        Value = valoresCampoSUNAT[j]
                                    };
                                }
                                break;

                            case "VALOR_CARGA_TM_DTV":
                                if (!string.IsNullOrEmpty(valoresCampoSUNAT[j]))
                                {
                                    // Same shape as VALOR_CARGA_DTV, but written to dimension slot
                                    // 1.
                                    transportHandling.MeasurementDimension[1].Measure = new MeasureType1()
                                    {
                                        Value = valoresCampoSUNAT[j].ToDecimal(),
                                        unitCode = new UnitCodeContentType()
                                    };
                                    transportHandling.MeasurementDimension[1].Measure.unitCode = GetUnidadMedidaUnitCode("TNE");
                                }
                                break;

                            case "VALOR_REFERECIAL_TM_DTV":
                                if (!string.IsNullOrEmpty(valoresCampoSUNAT[j]))
                                {
                                    // These guards index the Delivery of line k with the record
                                    // index. The equipment data itself is stored in
                                    // transportHandling regardless.
                                    if (invoiceLines[k].Delivery[i1].Shipment == null)
                                    {
                                        invoiceLines[k].Delivery[i1].Shipment = new ShipmentType();
                                        invoiceLines[k].Delivery[i1].Shipment.Consignment = new ConsignmentType();
                                    }
                                    // A new Delivery is created on each pass, and its
                                    // DeliveryTerms holds cantidadRegistros slots of which only
                                    // index i1 is filled. For example, record 1 of 3 gives [null,
                                    // terms, null]. The amount's currency is fixed to PEN.
                                    transportHandling.TransportEquipment[i1].Delivery = new DeliveryType();
                                    transportHandling.TransportEquipment[i1].Delivery.DeliveryTerms = new DeliveryTermsType[cantidadRegistros];
                                    transportHandling.TransportEquipment[i1].Delivery.DeliveryTerms[i1] = new DeliveryTermsType();
                                    transportHandling.TransportEquipment[i1].Delivery.DeliveryTerms[i1].Amount = new AmountType1()
                                    {
                                        Value = valoresCampoSUNAT[j].ToDecimal(),
                                        currencyID = CurrencyCodeContentType.PEN
                                    };
                                }
                                break;

                            case "VALOR_PRELIMINAR_DTV":
                                if (!string.IsNullOrEmpty(valoresCampoSUNAT[j]))
                                {
                                    // No null checks are needed here, because the first loop
                                    // created Shipment and Consignment for every Delivery index
                                    // below cantidadRegistros. The amount's currency is fixed to
                                    // PEN.
                                    invoiceLines[k].Delivery[i1].Shipment.Consignment.DeclaredForCarriageValueAmount = new DeclaredForCarriageValueAmountType()
                                    {
                                        Value = valoresCampoSUNAT[j].ToDecimal(),
                                        currencyID = CurrencyCodeContentType.PEN
                                    };
                                }
                                break;

                            case "FACTOR_RETORNO_DTV":
                                if (!string.IsNullOrEmpty(valoresCampoSUNAT[j]))
                                {
                                    if (invoiceLines[k].Delivery[i1].Shipment == null)
                                    {
                                        invoiceLines[k].Delivery[i1].Shipment = new ShipmentType();
                                        invoiceLines[k].Delivery[i1].Shipment.Consignment = new ConsignmentType();
                                    }
                                    // Convert.ToBoolean accepts only "True" or "False" in any
                                    // letter case. Another value, such as "1", throws
                                    // FormatException, which this method does not catch.
                                    transportHandling.TransportEquipment[i1].ReturnabilityIndicator = new ReturnabilityIndicatorType()
                                    {
                                        Value = Convert.ToBoolean(valoresCampoSUNAT[j])
                                    };
                                }
                                break;
                        }
                    }
                }
            }
            // transportEquipments receives one entry per record, and dimensions receives the two
            // shared slots.
            transportEquipments.AddRange(transportHandling.TransportEquipment.ToArray());
            dimensions.AddRange(transportHandling.MeasurementDimension.ToArray());

            if (transportEquipments.Count > 0)
            {
                int j = 0;
                // Everything lands on Delivery[0] of the line. A new one-slot
                // TransportHandlingUnit array replaces any that was already there.
                invoiceLines[k].Delivery[j].Shipment.Consignment.TransportHandlingUnit = new TransportHandlingUnitType[1];
                invoiceLines[k].Delivery[j].Shipment.Consignment.TransportHandlingUnit[j] = new TransportHandlingUnitType();
                invoiceLines[k].Delivery[j].Shipment.Consignment.TransportHandlingUnit[j].TransportEquipment = new TransportEquipmentType[transportEquipments.Count];
                // Because i is 0, the loop writes to Delivery[0] and TransportHandlingUnit[0]. It
                // ends by assigning the array built from transportEquipments, so each record's
                // equipment appears once, in record order.
                for (; j < transportEquipments.Count; j++)
                {
                    invoiceLines[k].Delivery[i].Shipment.Consignment.TransportHandlingUnit[i].TransportEquipment[j] = new TransportEquipmentType();
                    invoiceLines[k].Delivery[i].Shipment.Consignment.TransportHandlingUnit[i].TransportEquipment = transportEquipments.ToArray();
                }
            }
            if (dimensions.Count > 0)
            {
                int j = 0;
                // This guard acts only when the equipment block above did not run; otherwise the
                // unit created there is reused.
                if (invoiceLines[k].Delivery[j].Shipment.Consignment.TransportHandlingUnit == null)
                {
                    invoiceLines[k].Delivery[j].Shipment.Consignment.TransportHandlingUnit = new TransportHandlingUnitType[1];
                    invoiceLines[k].Delivery[j].Shipment.Consignment.TransportHandlingUnit[j] = new TransportHandlingUnitType();
                }
                // The loop below ends by assigning the array built from dimensions, so the unit
                // carries exactly the two dimension slots filled above.
                if (invoiceLines[k].Delivery[i].Shipment.Consignment.TransportHandlingUnit[j].MeasurementDimension == null)
                    invoiceLines[k].Delivery[i].Shipment.Consignment.TransportHandlingUnit[j].MeasurementDimension = new DimensionType[dimensions.Count];
                for (; j < dimensions.Count; j++)
                {
                    invoiceLines[k].Delivery[i].Shipment.Consignment.TransportHandlingUnit[i].MeasurementDimension[j] = new DimensionType();
                    invoiceLines[k].Delivery[i].Shipment.Consignment.TransportHandlingUnit[i].MeasurementDimension = dimensions.ToArray();
                }
            }
        }

        /// <summary>
        /// Writes the related-document type and number into the first AdditionalDocumentReference
        /// of the invoice and returns the invoice's references as a list. Unlike the other two
        /// methods, the record count and field values are taken without ERP subrecords.
        /// </summary>
        protected List<DocumentReferenceType> FillRegistrosInformacionAdicionalInvoice(Constantes.SECCIONES_SUNAT seccion, InvoiceType invoice)
        {
            List<DeliveryType> response = new List<DeliveryType>();
            FiltrarListas(seccion.ToString(), out mapeosSeccion, out camposSUNATSeccion);
            int cantidadRegistros = GetCantidadRegistros(mapeosSeccion, camposSUNATSeccion);
            if (cantidadRegistros == 0)
            {
                // With no records, any existing references are replaced by a one-slot array whose
                // only entry is null, and that one-null list is returned.
                invoice.AdditionalDocumentReference = new DocumentReferenceType[1];
                return invoice.AdditionalDocumentReference.ToList();
            }
            for (int i = 0; i < cantidadRegistros; i++) response.Add(new DeliveryType());

            foreach (CampoSUNAT campoSUNAT in camposSUNATSeccion)
            {
                CampoSUNATErrores errores = new CampoSUNATErrores();
                List<string> valoresCampoSUNAT = GetValoresCampoSUNAT(cantidadRegistros, mapeosSeccion, campoSUNAT, ref errores);
                // The result of this lookup is checked for null as well as for being empty.
                if (valoresCampoSUNAT == null) continue;
                if (valoresCampoSUNAT.Count == 0)
                    continue;
                else if (errores.Count != 0)
                    Errores.AddRange(errores);
                else
                {
                    for (int i = 0; i < cantidadRegistros; i++)
                    {
                        int j = i;
                        // Both fields write index 0 of AdditionalDocumentReference whatever the
                        // record, so with several records the last record's value is kept.
                        if (valoresCampoSUNAT.Count < cantidadRegistros) j = 0;

                        switch (campoSUNAT.Campo)
                        {
                            case "SERIE_NUMERO_COMPROBANTE_INA":
                            case "TIPO_DOCUMENTO_COMPROBANTE_INA":
                                // The two fields share one reference: whichever is processed first
                                // creates it, and the other fills the remaining property.
                                if (invoice.AdditionalDocumentReference == null)
                                {
                                    invoice.AdditionalDocumentReference = new DocumentReferenceType[1];
                                    invoice.AdditionalDocumentReference[0] = new DocumentReferenceType();
                                }

                                if (campoSUNAT.Campo == "TIPO_DOCUMENTO_COMPROBANTE_INA")
                                {
                                    // The type code carries the list attributes of SUNAT catalog
                                    // 12. The value is copied as given, with no empty check,
                                    // unlike the leg and vehicle fields.
                                    invoice.AdditionalDocumentReference[0].DocumentTypeCode = new DocumentTypeCodeType()
                                    {
                                        Value = valoresCampoSUNAT[j],
                                        listName = "Documento Relacionado",
                                        listAgencyName = "PE:SUNAT",
                                        listURI = "urn:pe:gob:sunat:cpe:see:gem:catalogos:catalogo12"
                                    };
                                }
                                else
                                {
                                    // SERIE_NUMERO_COMPROBANTE_INA becomes the reference ID.
                                    invoice.AdditionalDocumentReference[0].ID = new IDType()
                                    {
                                        Value = valoresCampoSUNAT[j]
                                    };
                                }
                                break;
                        }
                    }
                }
            }
            // When neither field set a reference, a one-slot list holding null is returned and the
            // invoice is left without references.
            return invoice.AdditionalDocumentReference == null ? new DocumentReferenceType[1].ToList() : invoice.AdditionalDocumentReference.ToList();
        }
        #endregion
    }
}
