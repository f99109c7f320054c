/*
 * Turns the mapped values of two SUNAT sections into UBL 2.1 structures: additional transport data
 * becomes a list of DeliveryType records, and detraction data becomes payment terms and payment
 * means on the invoice. Both methods follow one pattern. FiltrarListas loads the section's
 * mappings and fields into the shared mapeosSeccion and camposSUNATSeccion fields, and
 * GetCantidadRegistros sets the record count from them. Each field's values are then fetched and
 * written record by record through a switch on the field name. Fields with errors add them to
 * Errores and write nothing. Many cases fill objects that earlier cases built, so the order of
 * camposSUNATSeccion shapes the result.
 */
using Common.Entities;
using System;
using Common.Entities.Esquema;
using Common.Entities.Mapeo;
using System.Collections.Generic;
using UBL21;
using Common.Entities.Parser;
using Common.Support;
using static Common.Constantes;

namespace Common.Entities.UBL.ParsersUBL21
{
    /// <summary>
    /// Class for generacion Estandar UBl2.1
    /// </summary>
    public partial class CDPSUNAT
    {
        /// <summary>
        /// Llenado sección REGISTROS INFORMACIÓN ADICIONAL
        /// </summary>
        /// <param name="seccion">Nombre de la seccion del SUNAT</param>
        /// <param name="invoice">Documento UBL</param>
        /// <returns>Lista items(grupo de mapeos) asociadas a la seccion</returns>
        protected List<DeliveryType> FillRegistrosInformacionAdicional(SECCIONES_SUNAT seccion, InvoiceType invoice)
        {
            // The result holds one DeliveryType per record. All of them are created before any
            // field is read, so every case below can index deliverys[i] directly without checking
            // the list size.
            List<DeliveryType> deliverys = new List<DeliveryType>();
            //2018-09-03 Se añade para corregir que el sistema genera error cuando no se indica informacion adicional en el mapeo
            FiltrarListas(seccion.ToString(), out mapeosSeccion, out camposSUNATSeccion);

            // FiltrarListas, called just above, fills the shared mapeosSeccion and
            // camposSUNATSeccion fields for this section. The count is derived from those fields,
            // so that call has to come first.
            int CantidadRegistros = GetCantidadRegistros(mapeosSeccion, camposSUNATSeccion);

            // A count of zero returns the empty list before any field values are requested.
            if (CantidadRegistros == 0) return deliverys;

            for (int i = 0; i < CantidadRegistros; i++)
            {
                // Each entry starts with no Shipment. The cases below create it, or expect an
                // earlier case to have created it.
                deliverys.Add(new DeliveryType());
            }

            // Fields are handled one at a time across all records. For any record, the order of
            // camposSUNATSeccion decides which case creates a shared parent object and which later
            // case reuses or replaces it.
            foreach (CampoSUNAT campo in camposSUNATSeccion)
            {
                CampoSUNATErrores camposSUNATErrores = new CampoSUNATErrores();
                // Problems found for this field are collected in camposSUNATErrores rather than
                // stopping the loop. They are checked only after the values come back.
                List<string> valores = this.GetValoresCampoSUNAT(CantidadRegistros, mapeosSeccion, campo, ref camposSUNATErrores, false);

                // A field with no values is skipped, which leaves its part of every record unset.
                if (valores == null || valores.Count == 0)
                {
                    continue;
                }
                else if (camposSUNATErrores.Count != 0)
                {
                    // A field with any error writes nothing for any record. Its errors join
                    // Errores and processing moves on to the next field.
                    this.Errores.AddRange(camposSUNATErrores);
                }
                else
                {
                    // Every record is visited for each field, so a later field for record i writes
                    // into whatever objects earlier fields left in deliverys[i].
                    for (int i = 0; i < CantidadRegistros; i++)
                    {
                        int indice = i;
                        // When there are fewer values than records, the first value is used for
                        // every record, and extra values beyond the count are never read. Example:
                        // with 3 records and 1 value, indice is 0 for i = 0, 1 and 2. With 3
                        // values, indice equals i.
                        if (valores.Count < CantidadRegistros)
                            indice = 0;

                        // A field name not listed here falls through the switch and changes
                        // nothing.
                        switch (campo.Campo)
                        {
                            case "CODIGO_MOTIVO_TRASLADO_INA":
                                // An empty value leaves the record untouched. The same check
                                // guards every case in this switch.
                                if (!string.IsNullOrEmpty(valores[indice]))
                                {
                                    // A new Shipment replaces any the record already had, so parts
                                    // built for this record by fields handled earlier are dropped.
                                    // The reason code is stored with its catalogue 20 scheme
                                    // attributes.
                                    deliverys[i].Shipment = new ShipmentType();
                                    deliverys[i].Shipment.ID = new IDType();
                                    deliverys[i].Shipment.ID.Value = valores[indice];
                                    deliverys[i].Shipment.ID.schemeName = "Motivo de Traslado";
                                    deliverys[i].Shipment.ID.schemeAgencyName = "PE:SUNAT";
                                    deliverys[i].Shipment.ID.schemeURI = "urn:pe:gob:sunat:cpe:see:gem:catalogos:catalogo20";
                                }
                                break;

                            case "PESO_TOTAL_INA":
                                if (!string.IsNullOrEmpty(valores[indice]))
                                {
                                    // Needs this record's Shipment to exist already, created by
                                    // the transfer reason or another field handled earlier. The
                                    // measure is replaced whole, so a unit set before this case is
                                    // dropped.
                                    deliverys[i].Shipment.GrossWeightMeasure = new GrossWeightMeasureType();
                                    deliverys[i].Shipment.GrossWeightMeasure.Value = UtilsStrings.ToDecimal(valores[indice]);
                                }
                                break;

                            case "CODIGO_UNIDAD_INA":
                                if (!string.IsNullOrEmpty(valores[indice]))
                                {
                                    // The unit may be handled before the weight, so the measure is
                                    // created here when missing. If the weight field comes later,
                                    // it replaces this measure and the unit with it.
                                    if (deliverys[i].Shipment.GrossWeightMeasure == null)
                                    {
                                        deliverys[i].Shipment.GrossWeightMeasure = new GrossWeightMeasureType();
                                    }
                                    // The unit code is first reset to its default, then taken from
                                    // GetUnidadMedidaUnitCode for the mapped value.
                                    deliverys[i].Shipment.GrossWeightMeasure.unitCode = default(UnitCodeContentType);
                                    deliverys[i].Shipment.GrossWeightMeasure.unitCode = GetUnidadMedidaUnitCode(valores[indice]);
                                }
                                break;

                            case "IDENTFICADOR_TIPO_TRANSPORTE_INA":
                                if (!string.IsNullOrEmpty(valores[indice]))
                                {
                                    // Needs Shipment to exist. The stage array is sized to the
                                    // record count and replaces any earlier array, and only slot i
                                    // is filled. Example: with 3 records, record 1 gets a 3-slot
                                    // array whose slots 0 and 2 stay null.
                                    deliverys[i].Shipment.ShipmentStage = new ShipmentStageType[CantidadRegistros];
                                    deliverys[i].Shipment.ShipmentStage[i] = new ShipmentStageType();
                                    deliverys[i].Shipment.ShipmentStage[i].TransportModeCode = new TransportModeCodeType1();
                                    deliverys[i].Shipment.ShipmentStage[i].TransportModeCode.Value = valores[indice];
                                    deliverys[i].Shipment.ShipmentStage[i].TransportModeCode.listName = "Modalidad de Transporte";
                                    deliverys[i].Shipment.ShipmentStage[i].TransportModeCode.listAgencyName = "PE:SUNAT";
                                    deliverys[i].Shipment.ShipmentStage[i].TransportModeCode.listURI = "urn:pe:gob:sunat:cpe:see:gem:catalogos:catalogo18";
                                }
                                break;

                            case "FECHA_INICIO_TRASLADO_INA":
                                if (!string.IsNullOrEmpty(valores[indice]))
                                {
                                    // Unlike the weight and mode cases, this one creates the
                                    // Shipment itself, along with a stage array and slot i, when
                                    // no earlier field did.
                                    if (deliverys[i].Shipment == null)
                                    {
                                        deliverys[i].Shipment = new ShipmentType();
                                        deliverys[i].Shipment.ShipmentStage = new ShipmentStageType[CantidadRegistros];
                                        deliverys[i].Shipment.ShipmentStage[i] = new ShipmentStageType();
                                    }
                                    // These two lines keep an existing stage array and slot and
                                    // create them only when missing. That way the start date joins
                                    // the transport mode already stored in slot i.
                                    deliverys[i].Shipment.ShipmentStage = deliverys[i].Shipment.ShipmentStage ?? new ShipmentStageType[CantidadRegistros];
                                    deliverys[i].Shipment.ShipmentStage[i] = deliverys[i].Shipment.ShipmentStage[i] ?? new ShipmentStageType();
                                    deliverys[i].Shipment.ShipmentStage[i].TransitPeriod = new PeriodType();
                                    deliverys[i].Shipment.ShipmentStage[i].TransitPeriod.StartDate = new StartDateType();
                                    // DateTime.Parse reads the text with the current culture and
                                    // throws FormatException when it cannot be read.
                                    deliverys[i].Shipment.ShipmentStage[i].TransitPeriod.StartDate.Value = DateTime.Parse(valores[indice]);
                                }
                                break;

                            case "NUMERO_IDENTIFICACION_TRANSPORTISTA_INA":
                                if (!string.IsNullOrEmpty(valores[indice]))
                                {
                                    // Shipment, stage array and slot i are created here when
                                    // missing, as in the start date case.
                                    if (deliverys[i].Shipment == null)
                                    {
                                        deliverys[i].Shipment = new ShipmentType();
                                        deliverys[i].Shipment.ShipmentStage = new ShipmentStageType[CantidadRegistros];
                                        deliverys[i].Shipment.ShipmentStage[i] = new ShipmentStageType();
                                    }
                                    deliverys[i].Shipment.ShipmentStage = deliverys[i].Shipment.ShipmentStage ?? new ShipmentStageType[CantidadRegistros];
                                    deliverys[i].Shipment.ShipmentStage[i] = deliverys[i].Shipment.ShipmentStage[i] ?? new ShipmentStageType();
                                    // CarrierParty and its identification array are both replaced,
                                    // sized to the record count and filled only at slot i. The
                                    // carrier document type and name cases below write into these
                                    // objects.
                                    deliverys[i].Shipment.ShipmentStage[i].CarrierParty = new PartyType[CantidadRegistros];
                                    deliverys[i].Shipment.ShipmentStage[i].CarrierParty[i] = new PartyType();
                                    deliverys[i].Shipment.ShipmentStage[i].CarrierParty[i].PartyIdentification = new PartyIdentificationType[CantidadRegistros];
                                    deliverys[i].Shipment.ShipmentStage[i].CarrierParty[i].PartyIdentification[i] = new PartyIdentificationType();
                                    deliverys[i].Shipment.ShipmentStage[i].CarrierParty[i].PartyIdentification[i].ID = new IDType();
                                    deliverys[i].Shipment.ShipmentStage[i].CarrierParty[i].PartyIdentification[i].ID.Value = valores[indice];
                                }
                                break;

                            case "TIPO_DOCUMENTO_TRANSPORTISTA_INA":
                                if (!string.IsNullOrEmpty(valores[indice]))
                                {
                                    if (deliverys[i].Shipment == null)
                                    {
                                        deliverys[i].Shipment = new ShipmentType();
                                        deliverys[i].Shipment.ShipmentStage = new ShipmentStageType[CantidadRegistros];
                                        deliverys[i].Shipment.ShipmentStage[i] = new ShipmentStageType();
                                    }
                                    deliverys[i].Shipment.ShipmentStage = deliverys[i].Shipment.ShipmentStage ?? new ShipmentStageType[CantidadRegistros];
                                    deliverys[i].Shipment.ShipmentStage[i] = deliverys[i].Shipment.ShipmentStage[i] ?? new ShipmentStageType();
                                    // Writes into the carrier identification ID built by the
                                    // carrier number case, so that field has to be handled earlier
                                    // for the record. The type is stored as schemeID with the
                                    // catalogue 06 attributes.
                                    deliverys[i].Shipment.ShipmentStage[i].CarrierParty[i].PartyIdentification[i].ID.schemeID = valores[indice];
                                    deliverys[i].Shipment.ShipmentStage[i].CarrierParty[i].PartyIdentification[i].ID.schemeName = "Documento de Identidad";
                                    deliverys[i].Shipment.ShipmentStage[i].CarrierParty[i].PartyIdentification[i].ID.schemeAgencyName = "PE:SUNAT";
                                    deliverys[i].Shipment.ShipmentStage[i].CarrierParty[i].PartyIdentification[i].ID.schemeURI = "urn:pe:gob:sunat:cpe:see:gem:catalogos:catalogo06";
                                }
                                break;

                            case "RAZON_SOCIAL_TRANSPORTISTA_INA":
                                if (!string.IsNullOrEmpty(valores[indice]))
                                {
                                    if (deliverys[i].Shipment == null)
                                    {
                                        deliverys[i].Shipment = new ShipmentType();
                                        deliverys[i].Shipment.ShipmentStage = new ShipmentStageType[CantidadRegistros];
                                        deliverys[i].Shipment.ShipmentStage[i] = new ShipmentStageType();
                                    }
                                    deliverys[i].Shipment.ShipmentStage = deliverys[i].Shipment.ShipmentStage ?? new ShipmentStageType[CantidadRegistros];
                                    deliverys[i].Shipment.ShipmentStage[i] = deliverys[i].Shipment.ShipmentStage[i] ?? new ShipmentStageType();
                                    // The legal entity is attached to CarrierParty[i], which only
                                    // the carrier number case creates. The array is sized to the
                                    // record count with only slot i filled.
                                    deliverys[i].Shipment.ShipmentStage[i].CarrierParty[i].PartyLegalEntity = new PartyLegalEntityType[CantidadRegistros];
                                    deliverys[i].Shipment.ShipmentStage[i].CarrierParty[i].PartyLegalEntity[i] = new PartyLegalEntityType();
                                    deliverys[i].Shipment.ShipmentStage[i].CarrierParty[i].PartyLegalEntity[i].RegistrationName = new RegistrationNameType();
                                    deliverys[i].Shipment.ShipmentStage[i].CarrierParty[i].PartyLegalEntity[i].RegistrationName.Value = valores[indice];
                                }
                                break;

                            case "REGISTRO_MTC_INA":
                                if (!string.IsNullOrEmpty(valores[indice]))
                                {
                                    // No Shipment is created here. The stage ?? lines keep what
                                    // exists, and the next lines expect the carrier's legal entity
                                    // from the name case.
                                    deliverys[i].Shipment.ShipmentStage = deliverys[i].Shipment.ShipmentStage ?? new ShipmentStageType[CantidadRegistros];
                                    deliverys[i].Shipment.ShipmentStage[i] = deliverys[i].Shipment.ShipmentStage[i] ?? new ShipmentStageType();
                                    // The registration number goes into CompanyID of the carrier
                                    // legal entity built by the name case.
                                    deliverys[i].Shipment.ShipmentStage[i].CarrierParty[i].PartyLegalEntity[i].CompanyID = new CompanyIDType();
                                    deliverys[i].Shipment.ShipmentStage[i].CarrierParty[i].PartyLegalEntity[i].CompanyID.Value = valores[indice];
                                }
                                break;

                            case "NUMERO_CONSTANCIA_INA":
                                if (!string.IsNullOrEmpty(valores[indice]))
                                {
                                    deliverys[i].Shipment.ShipmentStage = deliverys[i].Shipment.ShipmentStage ?? new ShipmentStageType[CantidadRegistros];
                                    deliverys[i].Shipment.ShipmentStage[i] = deliverys[i].Shipment.ShipmentStage[i] ?? new ShipmentStageType();
                                    // TransportMeans is replaced whole, so a plate set before this
                                    // case is dropped. The plate case below adds to the object
                                    // made here.
                                    deliverys[i].Shipment.ShipmentStage[i].TransportMeans = new TransportMeansType();
                                    deliverys[i].Shipment.ShipmentStage[i].TransportMeans.RegistrationNationalityID = new RegistrationNationalityIDType();
                                    deliverys[i].Shipment.ShipmentStage[i].TransportMeans.RegistrationNationalityID.Value = valores[indice];
                                }
                                break;

                            case "NUMERO_PLACA_INA":
                                if (!string.IsNullOrEmpty(valores[indice]))
                                {
                                    deliverys[i].Shipment.ShipmentStage = deliverys[i].Shipment.ShipmentStage ?? new ShipmentStageType[CantidadRegistros];
                                    deliverys[i].Shipment.ShipmentStage[i] = deliverys[i].Shipment.ShipmentStage[i] ?? new ShipmentStageType();
                                    // Adds the plate under the TransportMeans created by the
                                    // certificate number case, so that field has to be handled
                                    // earlier for the record.
                                    deliverys[i].Shipment.ShipmentStage[i].TransportMeans.RoadTransport = new RoadTransportType();
                                    deliverys[i].Shipment.ShipmentStage[i].TransportMeans.RoadTransport.LicensePlateID = new LicensePlateIDType();
                                    deliverys[i].Shipment.ShipmentStage[i].TransportMeans.RoadTransport.LicensePlateID.Value = valores[indice];
                                }
                                break;

                            case "VEHICULO_SECUNDARIO_INA":
                                if (!string.IsNullOrEmpty(valores[indice]))
                                {
                                    // The secondary vehicle goes into a handling unit and an
                                    // equipment array. Each is sized to the record count with only
                                    // slot i filled, and both replace earlier arrays.
                                    deliverys[i].Shipment.TransportHandlingUnit = new TransportHandlingUnitType[CantidadRegistros];
                                    deliverys[i].Shipment.TransportHandlingUnit[i] = new TransportHandlingUnitType();
                                    deliverys[i].Shipment.TransportHandlingUnit[i].TransportEquipment = new TransportEquipmentType[CantidadRegistros];
                                    deliverys[i].Shipment.TransportHandlingUnit[i].TransportEquipment[i] = new TransportEquipmentType();
                                    deliverys[i].Shipment.TransportHandlingUnit[i].TransportEquipment[i].ID = new IDType();
                                    deliverys[i].Shipment.TransportHandlingUnit[i].TransportEquipment[i].ID.Value = valores[indice];
                                }
                                break;

                            case "NUMERO_IDENTIFICACION_CONDUCTOR_INA":
                                if (!string.IsNullOrEmpty(valores[indice]))
                                {
                                    deliverys[i].Shipment.ShipmentStage = deliverys[i].Shipment.ShipmentStage ?? new ShipmentStageType[CantidadRegistros];
                                    deliverys[i].Shipment.ShipmentStage[i] = deliverys[i].Shipment.ShipmentStage[i] ?? new ShipmentStageType();
                                    // The driver array is replaced and sized like the carrier
                                    // arrays. The driver document type case below adds its scheme
                                    // attributes to the ID created here.
                                    deliverys[i].Shipment.ShipmentStage[i].DriverPerson = new PersonType[CantidadRegistros];
                                    deliverys[i].Shipment.ShipmentStage[i].DriverPerson[i] = new PersonType();
                                    deliverys[i].Shipment.ShipmentStage[i].DriverPerson[i].ID = new IDType();
                                    deliverys[i].Shipment.ShipmentStage[i].DriverPerson[i].ID.Value = valores[indice];
                                }
                                break;

                            case "TIPO_DOCUMENTO_CONDUCTOR_INA":
                                if (!string.IsNullOrEmpty(valores[indice]))
                                {
                                    deliverys[i].Shipment.ShipmentStage = deliverys[i].Shipment.ShipmentStage ?? new ShipmentStageType[CantidadRegistros];
                                    deliverys[i].Shipment.ShipmentStage[i] = deliverys[i].Shipment.ShipmentStage[i] ?? new ShipmentStageType();
                                    // Needs DriverPerson[i].ID from the driver number case handled
                                    // earlier for the record. The type goes into schemeID with the
                                    // catalogue 06 attributes.
                                    deliverys[i].Shipment.ShipmentStage[i].DriverPerson[i].ID.schemeID = valores[indice];
                                    deliverys[i].Shipment.ShipmentStage[i].DriverPerson[i].ID.schemeName = "Documento de Identidad";
                                    deliverys[i].Shipment.ShipmentStage[i].DriverPerson[i].ID.schemeAgencyName = "PE:SUNAT";
                                    deliverys[i].Shipment.ShipmentStage[i].DriverPerson[i].ID.schemeURI = "urn:pe:gob:sunat:cpe:see:gem:catalogos:catalogo06";
                                }
                                break;

                            case "CODIGO_UBIGEO_INA":
                                if (!string.IsNullOrEmpty(valores[indice]))
                                {
                                    // The destination address sits in a DeliveryType nested inside
                                    // the Shipment. Delivery and address are created only when
                                    // missing, so the ubigeo and the full address can arrive in
                                    // either order and end up in one DeliveryAddress.
                                    if (deliverys[i].Shipment.Delivery == null) deliverys[i].Shipment.Delivery = new DeliveryType();
                                    if (deliverys[i].Shipment.Delivery.DeliveryAddress == null) deliverys[i].Shipment.Delivery.DeliveryAddress = new AddressType();
                                    // A new ID replaces any earlier one. Address lines set by the
                                    // next case are kept.
                                    deliverys[i].Shipment.Delivery.DeliveryAddress.ID = new IDType();
                                    deliverys[i].Shipment.Delivery.DeliveryAddress.ID.Value = valores[indice];
                                    deliverys[i].Shipment.Delivery.DeliveryAddress.ID.schemeAgencyName = "PE:INEI";
                                    deliverys[i].Shipment.Delivery.DeliveryAddress.ID.schemeName = "Ubigeos";
                                }
                                break;

                            case "DIRECCION_COMPLETA_INA":
                                if (!string.IsNullOrEmpty(valores[indice]))
                                {
                                    if (deliverys[i].Shipment.Delivery == null) deliverys[i].Shipment.Delivery = new DeliveryType();
                                    if (deliverys[i].Shipment.Delivery.DeliveryAddress == null) deliverys[i].Shipment.Delivery.DeliveryAddress = new AddressType();
                                    // The line array replaces any earlier one, is sized to the
                                    // record count and is filled only at slot i.
                                    deliverys[i].Shipment.Delivery.DeliveryAddress.AddressLine = new AddressLineType[CantidadRegistros];
                                    deliverys[i].Shipment.Delivery.DeliveryAddress.AddressLine[i] = new AddressLineType();
                                    deliverys[i].Shipment.Delivery.DeliveryAddress.AddressLine[i].Line = new LineType();
                                    deliverys[i].Shipment.Delivery.DeliveryAddress.AddressLine[i].Line.Value = valores[indice];
                                }
                                break;

                            case "CODIGO_UBIGEO2_INA":
                                if (!string.IsNullOrEmpty(valores[indice]))
                                {
                                    // The origin address is replaced whole, so an origin line set
                                    // for the record before this case is dropped. The origin line
                                    // case below keeps an existing address instead.
                                    deliverys[i].Shipment.OriginAddress = new AddressType();
                                    deliverys[i].Shipment.OriginAddress.ID = new IDType();
                                    deliverys[i].Shipment.OriginAddress.ID.Value = valores[indice];
                                    deliverys[i].Shipment.OriginAddress.ID.schemeAgencyName = "PE:INEI";
                                    deliverys[i].Shipment.OriginAddress.ID.schemeName = "Ubigeos";
                                }
                                break;

                            case "DIRECCION_COMPLETA2_INA":
                                if (!string.IsNullOrEmpty(valores[indice]))
                                {
                                    if (deliverys[i].Shipment.OriginAddress == null)
                                    {
                                        deliverys[i].Shipment.OriginAddress = new AddressType();
                                    }
                                    deliverys[i].Shipment.OriginAddress.AddressLine = new AddressLineType[CantidadRegistros];
                                    deliverys[i].Shipment.OriginAddress.AddressLine[i] = new AddressLineType();
                                    deliverys[i].Shipment.OriginAddress.AddressLine[i].Line = new LineType();
                                    deliverys[i].Shipment.OriginAddress.AddressLine[i].Line.Value = valores[indice];
                                }
                                break;

                            case "INDICADOR_SUBCONTRATACION_INA":
                                if (!string.IsNullOrEmpty(valores[indice]))
                                {
                                    // This case and the three recipient cases each create Shipment
                                    // and the nested Delivery when missing, so they do not depend
                                    // on the transfer reason having run first.
                                    if (deliverys[i].Shipment == null) deliverys[i].Shipment = new ShipmentType();
                                    if (deliverys[i].Shipment.Delivery == null) deliverys[i].Shipment.Delivery = new DeliveryType();
                                    // The indicator and the recipient cases below share one
                                    // DeliveryParty, created by whichever comes first.
                                    if (deliverys[i].Shipment.Delivery.DeliveryParty == null) deliverys[i].Shipment.Delivery.DeliveryParty = new PartyType();
                                    deliverys[i].Shipment.Delivery.DeliveryParty.MarkAttentionIndicator = new MarkAttentionIndicatorType();
                                    // Boolean.Parse accepts only true or false, ignoring case and
                                    // surrounding white space, and throws FormatException for any
                                    // other text.
                                    deliverys[i].Shipment.Delivery.DeliveryParty.MarkAttentionIndicator.Value = Boolean.Parse(valores[indice]);
                                }
                                break;

                            case "DESTINATARIO_NUMERO_DOCUMENTO_IDENTIDAD":
                                if (!string.IsNullOrEmpty(valores[indice]))
                                {
                                    if (deliverys[i].Shipment == null) deliverys[i].Shipment = new ShipmentType();
                                    if (deliverys[i].Shipment.Delivery == null) deliverys[i].Shipment.Delivery = new DeliveryType();
                                    if (deliverys[i].Shipment.Delivery.DeliveryParty == null) deliverys[i].Shipment.Delivery.DeliveryParty = new PartyType();
                                    // A one-element identification replaces any earlier one,
                                    // including a document type stored before this case. The type
                                    // case creates its own identification only when this one is
                                    // absent.
                                    deliverys[i].Shipment.Delivery.DeliveryParty.PartyIdentification = new PartyIdentificationType[1];
                                    deliverys[i].Shipment.Delivery.DeliveryParty.PartyIdentification[0] = new PartyIdentificationType();
                                    deliverys[i].Shipment.Delivery.DeliveryParty.PartyIdentification[0].ID = new IDType();
                                    deliverys[i].Shipment.Delivery.DeliveryParty.PartyIdentification[0].ID.Value = valores[indice];
                                }
                                break;

                            case "DESTINATARIO_TIPO_DOCUMENTO_IDENTIDAD":
                                if (!string.IsNullOrEmpty(valores[indice]))
                                {
                                    if (deliverys[i].Shipment == null) deliverys[i].Shipment = new ShipmentType();
                                    if (deliverys[i].Shipment.Delivery == null) deliverys[i].Shipment.Delivery = new DeliveryType();
                                    if (deliverys[i].Shipment.Delivery.DeliveryParty == null) deliverys[i].Shipment.Delivery.DeliveryParty = new PartyType();
                                    // It only creates the identification when the number field did
                                    // not.
                                    if (deliverys[i].Shipment.Delivery.DeliveryParty.PartyIdentification == null)
                                    {
                                        deliverys[i].Shipment.Delivery.DeliveryParty.PartyIdentification = new PartyIdentificationType[1];
                                        deliverys[i].Shipment.Delivery.DeliveryParty.PartyIdentification[0] = new PartyIdentificationType();
                                        deliverys[i].Shipment.Delivery.DeliveryParty.PartyIdentification[0].ID = new IDType();
                                    }
                                    // The document type is stored as schemeID on the single
                                    // recipient identification.
                                    deliverys[i].Shipment.Delivery.DeliveryParty.PartyIdentification[0].ID.schemeID = valores[indice];
                                }
                                break;

                            case "DESTINATARIO_RAZON_SOCIAL":
                                if (!string.IsNullOrEmpty(valores[indice]))
                                {
                                    if (deliverys[i].Shipment == null) deliverys[i].Shipment = new ShipmentType();
                                    if (deliverys[i].Shipment.Delivery == null) deliverys[i].Shipment.Delivery = new DeliveryType();
                                    if (deliverys[i].Shipment.Delivery.DeliveryParty == null) deliverys[i].Shipment.Delivery.DeliveryParty = new PartyType();
                                    // The recipient's name goes into a one-element legal entity
                                    // array that replaces any earlier one.
                                    deliverys[i].Shipment.Delivery.DeliveryParty.PartyLegalEntity = new PartyLegalEntityType[1];
                                    deliverys[i].Shipment.Delivery.DeliveryParty.PartyLegalEntity[0] = new PartyLegalEntityType();
                                    deliverys[i].Shipment.Delivery.DeliveryParty.PartyLegalEntity[0].RegistrationName = new RegistrationNameType();
                                    deliverys[i].Shipment.Delivery.DeliveryParty.PartyLegalEntity[0].RegistrationName.Value = valores[indice];
                                }
                                break;
                        }
                    }
                }
            }
            // Records keep whatever parts their fields produced. A record where no field wrote
            // anything comes back as an empty DeliveryType.
            return deliverys;
        }

        /// <summary>
        /// Fill sección detracciones Invoice 
        /// </summary>
        /// <param name="seccion">Nombre de la seccion del SUNAT</param>
        /// <param name="invoice">Documento UBL</param>
        /// <param name="paymentTerms">Terminos de pago del documento</param>
        /// <returns>Lista items(grupo de mapeos) asociadas a la seccion</returns>
        protected List<PaymentTermsType> FillRegistrosDetraccionesInvoice(SECCIONES_SUNAT seccion, ref InvoiceType invoice, List<PaymentTermsType> paymentTerms)
        {
            // pt holds the payment term built by the latest service-code value. The amount and
            // percentage cases write into the record's term in PaymentTerms.
            PaymentTermsType pt = new PaymentTermsType();
            // The returned list holds one term per record: the term that a record's service code
            // adds to the paymentTerms argument, which then goes into invoice.PaymentTerms, or an
            // unlisted empty term for a record without a code.
            List<PaymentTermsType> PaymentTerms = new List<PaymentTermsType>();

            //2018-09-03 Se añade para corregir que el sistema genera error cuando no se indica datos de detracciones en el mapeo
            FiltrarListas(seccion.ToString(), out mapeosSeccion, out camposSUNATSeccion);

            // The count comes from the mappings just filtered by FiltrarListas.
            int CantidadRegistros = GetCantidadRegistros(mapeosSeccion, camposSUNATSeccion);

            if (CantidadRegistros == 0)
            {
                // With zero records, the empty list returns before invoice or paymentTerms is
                // touched.
                return PaymentTerms;
            }
            if (CantidadRegistros > 1) //Si es mayor que uno PaymentMeansType ya existe
            {
                // Appends CantidadRegistros - 1 null slots to the paymentMeans list field and
                // publishes the list on the invoice. Example: 3 records add 2 null entries. The
                // account case later fills them through its ?? checks.
                paymentMeans.AddRange(new PaymentMeansType[CantidadRegistros - 1]);
                invoice.PaymentMeans = paymentMeans.ToArray();
            }
            // One empty placeholder term per record lets any case index PaymentTerms[i]. A service
            // code replaces the placeholder for its record.
            for (int j = 0; j < CantidadRegistros; j++)
                PaymentTerms.Add(new PaymentTermsType());
            foreach (CampoSUNAT campo in camposSUNATSeccion)
            {
                CampoSUNATErrores camposSUNATErrores = new CampoSUNATErrores();
                // As in the delivery section, errors for this field are gathered here rather than
                // stopping the loop.
                List<string> valores = this.GetValoresCampoSUNAT(CantidadRegistros, mapeosSeccion, campo, ref camposSUNATErrores, false);

                // A field without values is skipped and leaves terms and payment means as they
                // are.
                if (valores == null || valores.Count == 0)
                {
                    continue;
                }
                else if (camposSUNATErrores.Count != 0)
                {
                    // A field with any error writes nothing for any record, and its errors join
                    // Errores.
                    this.Errores.AddRange(camposSUNATErrores);
                }
                else
                {
                    for (int i = 0; i < CantidadRegistros; i++)
                    {
                        int indice = i;
                        // Same fallback as for deliveries: with 2 records and 1 value, both
                        // records read valores[0]. With 2 values, record i reads valores[i].
                        if (valores.Count < CantidadRegistros)
                            indice = 0;

                        switch (campo.Campo)
                        {
                            case "CODIGO_BIEN_SERVICIO_DTR":
                                if (!string.IsNullOrEmpty(valores[indice]))
                                {
                                    // A fresh term is made for each record with a code, so two
                                    // records never share one term object. pt then refers to the
                                    // latest one.
                                    pt = new PaymentTermsType();
                                    pt.PaymentMeansID = new PaymentMeansIDType();
                                    pt.PaymentMeansID.Value = valores[indice];
                                    pt.PaymentMeansID.schemeName = "Codigo de detraccion";
                                    pt.PaymentMeansID.schemeAgencyName = "PE:SUNAT";
                                    pt.PaymentMeansID.schemeURI = "urn:pe:gob:sunat:cpe:see:gem:catalogos:catalogo54";
                                    // Runs only for the first record, and only when the invoice
                                    // already has a first term. That term's ID is reused, and the
                                    // caller's list is emptied, so the invoice ends with only the
                                    // terms built here.
                                    if (i == 0)
                                    {
                                        if (invoice.PaymentTerms != null && invoice.PaymentTerms.Length > 0 && invoice.PaymentTerms[0] != null)
                                        {
                                            pt.ID = invoice.PaymentTerms[0].ID;
                                            // Without this clear, new terms are appended after
                                            // whatever paymentTerms already held, and all of them
                                            // reach the invoice.
                                            paymentTerms.Clear();
                                        }
                                    }
                                    // Each record with a service code appends one term, which
                                    // MONTO_DETRACCION_DTR and PORCENTAJE_DTR later find as the
                                    // record's term.
                                    paymentTerms.Add(pt);
                                    // Replacing the placeholder discards any amount or percentage
                                    // written to it by a field handled before the service code.
                                    PaymentTerms[i] = pt;
                                }
                                break;

                            case "NUMETO_CTA_DTR":
                                if (!string.IsNullOrEmpty(valores[indice]))
                                {
                                    // PaymentMeans grows to hold slot i and keeps the entries
                                    // it already has, among them the slots added above.
                                    var means = invoice.PaymentMeans;
                                    // Example: PaymentMeans of length 1 with i = 2 grows to length
                                    // 3. A null array with i = 0 becomes a new array of length 1.
                                    Array.Resize(ref means, Math.Max(i + 1, means == null ? 0 : means.Length));
                                    invoice.PaymentMeans = means;
                                    // The entry, its account and the account ID are each created
                                    // only when absent, so data already in slot i is kept and only
                                    // the account number is overwritten.
                                    invoice.PaymentMeans[i] = invoice.PaymentMeans[i] ?? new PaymentMeansType();
                                    invoice.PaymentMeans[i].PayeeFinancialAccount = invoice.PaymentMeans[i].PayeeFinancialAccount ?? new FinancialAccountType();
                                    invoice.PaymentMeans[i].PayeeFinancialAccount.ID = invoice.PaymentMeans[i].PayeeFinancialAccount.ID ?? new IDType();
                                    invoice.PaymentMeans[i].PayeeFinancialAccount.ID.Value = valores[indice];
                                    // Copies the payment means code from slot 0. For i == 0 this
                                    // is the entry itself, so a new entry keeps no code unless
                                    // FORMA_PAGO_DTR runs later and sets it.
                                    invoice.PaymentMeans[i].PaymentMeansCode = invoice.PaymentMeans[0].PaymentMeansCode;
                                }
                                break;

                            case "MONTO_DETRACCION_DTR":
                                if (!string.IsNullOrEmpty(valores[indice]))
                                {
                                    if (pt == null) pt = new PaymentTermsType();
                                    // The amount goes to the record's term. A record without a
                                    // service code has no term in the list, so its amount is
                                    // left out with it.
                                    if (PaymentTerms[i].Amount == null) PaymentTerms[i].Amount = new AmountType1();
                                    // The amount overwrites any earlier value in the record's
                                    // term. It is read through UtilsStrings.ToDecimal like the
                                    // percentage below.
                                    PaymentTerms[i].Amount.Value = UtilsStrings.ToDecimal(valores[indice]);
                                    // PEN is assigned only when the current currencyID prints as
                                    // non-empty text.
                                    if (PaymentTerms[i].Amount.currencyID.ToString() != string.Empty)
                                        PaymentTerms[i].Amount.currencyID = CurrencyCodeContentType.PEN;
                                }
                                break;

                            case "PORCENTAJE_DTR":
                                if (!string.IsNullOrEmpty(valores[indice]))
                                {
                                    if (pt == null) pt = new PaymentTermsType();
                                    // As with the amount, the percentage goes to the record's
                                    // term and replaces any earlier value.
                                    if (PaymentTerms[i].PaymentPercent == null) PaymentTerms[i].PaymentPercent = new PaymentPercentType();
                                    // The percentage is read through UtilsStrings.ToDecimal, the
                                    // same conversion the amount uses.
                                    PaymentTerms[i].PaymentPercent.Value = UtilsStrings.ToDecimal(valores[indice]);
                                }
                                break;

                            case "INDICADOR_DTR":
                                if (!string.IsNullOrEmpty(valores[indice]))
                                {
                                    // PaymentMeans gets a single entry when none exists yet.
                                    // Otherwise entry 0 is used as it stands.
                                    if (invoice.PaymentMeans == null)
                                    {
                                        invoice.PaymentMeans = new PaymentMeansType[1];
                                        invoice.PaymentMeans[0] = new PaymentMeansType();
                                    }
                                    // Only entry 0 receives the indicator, and each record's pass
                                    // overwrites it, so the last record's value stays. Example:
                                    // values A and B for 2 records leave the ID as B.
                                    invoice.PaymentMeans[0].ID = new IDType();
                                    invoice.PaymentMeans[0].ID.Value = valores[indice];
                                }
                                break;

                            case "FORMA_PAGO_DTR":
                                if (!string.IsNullOrEmpty(valores[indice]))
                                {
                                    if (invoice.PaymentMeans == null)
                                    {
                                        invoice.PaymentMeans = new PaymentMeansType[1];
                                        invoice.PaymentMeans[0] = new PaymentMeansType();
                                    }

                                    // As with the indicator, the last record's value stays in
                                    // entry 0. Other entries copy this code only when
                                    // NUMETO_CTA_DTR is handled after this field, because that
                                    // case copies the code from entry 0 when it runs.
                                    invoice.PaymentMeans[0].PaymentMeansCode = new PaymentMeansCodeType1();
                                    invoice.PaymentMeans[0].PaymentMeansCode.Value = valores[indice];
                                    invoice.PaymentMeans[0].PaymentMeansCode.listName = "Medio de pago";
                                    invoice.PaymentMeans[0].PaymentMeansCode.listAgencyName = "PE:SUNAT";
                                    invoice.PaymentMeans[0].PaymentMeansCode.listURI = "urn:pe:gob:sunat:cpe:see:gem:catalogos:catalogo59";
                                }
                                break;
                        }
                    }
                }
            }
            // The invoice's terms become the whole caller list. After the optional clear that
            // means one term per record with a service code. Without it, those terms follow the
            // list's earlier entries.
            invoice.PaymentTerms = paymentTerms.ToArray();
            // The returned list stays in record order with one entry per record, so callers can
            // match it to records by index even where a record had no service code.
            return PaymentTerms;
        }
    }
}
