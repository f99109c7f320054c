/*
 * Turns the mapped values of one SUNAT section at a time into parts of the UBL 2.1 output. These
 * parts are the SUNATDeductions node of the additional information, and the header and
 * AdditionalProperty entries of the AdditionalDocumentInformation extension. Every method takes
 * the same path: FiltrarListas loads the section's mappings and fields into the shared
 * mapeosSeccion and camposSUNATSeccion members, GetCantidadRegistros gives the record count, and
 * GetValoresCampoSUNAT returns each field's values, whose errors go to Errores instead of the
 * output. Notes and discounts are gathered in the shared _additionalDocumentInformation list,
 * which the discounts builder copies into the header at its end, so notes must be added before
 * that call.
 */
using System;
using System.Collections.Generic;
using UBL21;
using System.Linq;
using Common.Support;
using static Common.Constantes;
using Common.Entities.Esquema;
using Common.Entities.Mapeo;

namespace Common.Entities.UBL.ParsersUBL21
{
    public partial class CDPSUNAT
    {
        /// <summary>
        /// Builds a SUNATDeductions node for the given section and attaches it to
        /// additionalInformationType. Each recognised field fills one leaf and creates on the way
        /// only the intermediate nodes still missing, so fields arriving in any order share one
        /// tree. Every array in the tree holds a single element and every write goes to index 0.
        /// With several records, the last record with a non-empty value for a field is the one
        /// kept: vessel IDs "A" then "B" leave "B".
        /// </summary>
        protected void FillSUNATDeductions(Constantes.SECCIONES_SUNAT seccion, AdditionalInformationType1 additionalInformationType)
        {
            // FiltrarListas writes the section's mappings and fields into the members
            // mapeosSeccion and camposSUNATSeccion, replacing whatever an earlier section call
            // left there.
            FiltrarListas(seccion.ToString(), out mapeosSeccion, out camposSUNATSeccion);
            int cantidadRegistros = GetCantidadRegistros(mapeosSeccion, camposSUNATSeccion);
            // With no records the method returns before touching
            // additionalInformationType.SUNATDeductions; with one or more records a node is
            // attached even if no field yields a value.
            if (cantidadRegistros == 0)
                return;
            // NodoRaiz
            SUNATDeductionsType sunatDeductions = new SUNATDeductionsType();
            // Fields are applied in camposSUNATSeccion order; since each case only fills its own
            // leaf and creates missing parents, that order does not change the resulting tree.
            foreach(CampoSUNAT campoSUNATEnSeccion in camposSUNATSeccion)
            {
                // A fresh error collector per field means the AddRange below reports only this
                // field's problems, not those of earlier fields again.
                CampoSUNATErrores auxErrores = new CampoSUNATErrores();
                List<string> valoresCampoSUNAT = GetValoresCampoSUNAT(cantidadRegistros, mapeosSeccion, campoSUNATEnSeccion, ref auxErrores, false);
                // A field with no values is skipped before its errors are looked at. A field with
                // errors adds them to Errores and contributes nothing to the tree, so none of its
                // values are written, not even valid ones.
                if (valoresCampoSUNAT.Count == 0)
                    continue;
                else if (auxErrores.Count != 0)
                {
                    Errores.AddRange(auxErrores);
                    continue;
                }

                // Each record is applied in turn to the same single-element tree, which is why
                // later records overwrite values left by earlier ones.
                for (int i = 0; i < cantidadRegistros; i++)
                {
                    int offset = i;
                    // When a field has fewer values than there are records, the first value is
                    // used for every record. With 3 records and 1 value all three read index 0,
                    // and with 3 records and 2 values they also all read index 0.
                    if (valoresCampoSUNAT.Count < cantidadRegistros) offset = 0;
                    string field = valoresCampoSUNAT[offset];
                    // Unknown field names fall to the default case and are ignored, so a field
                    // added to the section needs its own case here to reach the output.
                    switch (campoSUNATEnSeccion.Campo)
                    {
                        // Vessel registration and vessel name share the MaritimeTransport node of
                        // the first aquatic resource; whichever case runs first creates it and the
                        // other reuses it.
                        case "MATRICULA_EMBARCACION":
                            if (!UtilsStrings.IsNullOrEmpty(field))
                            {
                                if (sunatDeductions.SUNATAquaticResources == null)
                                    sunatDeductions.SUNATAquaticResources = new SUNATAquaticResourcesType[] { new SUNATAquaticResourcesType() };
                                if (sunatDeductions.SUNATAquaticResources[0].MaritimeTransport == null)
                                    sunatDeductions.SUNATAquaticResources[0].MaritimeTransport = new MaritimeTransportType();
                                sunatDeductions.SUNATAquaticResources[0].MaritimeTransport.VesselID = new VesselIDType { Value = field };
                            }
                            break;

                        case "NOMBRE_EMBARCACION":
                            if (!UtilsStrings.IsNullOrEmpty(field))
                            {
                                if (sunatDeductions.SUNATAquaticResources == null)
                                    sunatDeductions.SUNATAquaticResources = new SUNATAquaticResourcesType[] { new SUNATAquaticResourcesType() };
                                if (sunatDeductions.SUNATAquaticResources[0].MaritimeTransport == null)
                                    sunatDeductions.SUNATAquaticResources[0].MaritimeTransport = new MaritimeTransportType();
                                sunatDeductions.SUNATAquaticResources[0].MaritimeTransport.VesselName = new VesselNameType { Value = field };
                            }
                            break;

                        // Species description and unloading place are written directly on the
                        // first aquatic resource, with no MaritimeTransport node needed.
                        case "DESCRIPCION_ESPECIE_VENDIDA":
                            if (!UtilsStrings.IsNullOrEmpty(field))
                            {
                                if (sunatDeductions.SUNATAquaticResources == null)
                                    sunatDeductions.SUNATAquaticResources = new SUNATAquaticResourcesType[] { new SUNATAquaticResourcesType() };
                                sunatDeductions.SUNATAquaticResources[0].Description = new DescriptionType { Value = field };
                            }
                            break;

                        case "LUGAR_DESCARGA":
                            if (!UtilsStrings.IsNullOrEmpty(field))
                            {
                                if (sunatDeductions.SUNATAquaticResources == null)
                                    sunatDeductions.SUNATAquaticResources = new SUNATAquaticResourcesType[] { new SUNATAquaticResourcesType() };
                                sunatDeductions.SUNATAquaticResources[0].StreetName = new StreetNameType { Value = field };
                            }
                            break;

                        case "FECHA_DESCARGA":
                            if (!UtilsStrings.IsNullOrEmpty(field))
                            {
                                if (sunatDeductions.SUNATAquaticResources == null)
                                    sunatDeductions.SUNATAquaticResources = new SUNATAquaticResourcesType[] { new SUNATAquaticResourcesType() };
                                // The date text goes through UtilsStrings.SUNATDateToDateTime,
                                // whose parsing rules decide what happens with a malformed date.
                                sunatDeductions.SUNATAquaticResources[0].DeliveryDate = new DeliveryDateType { Value = UtilsStrings.SUNATDateToDateTime(field) };
                            }
                            break;

                        // The reference amount and its currency share one AmountType1, so
                        // whichever of the two cases runs first creates it and the other only sets
                        // its own part.
                        case "MONTO_REFRENCIAL":
                            if (!UtilsStrings.IsNullOrEmpty(field))
                            {
                                if (sunatDeductions.SUNATReferenceValue == null)
                                    sunatDeductions.SUNATReferenceValue = new SUNATReferenceValueType();
                                if (sunatDeductions.SUNATReferenceValue.Amount == null)
                                    sunatDeductions.SUNATReferenceValue.Amount = new AmountType1();
                                // ToDecimal is called with 2, the same argument used for every
                                // amount and quantity in this method.
                                sunatDeductions.SUNATReferenceValue.Amount.Value = UtilsStrings.ToDecimal(field, 2);
                            }
                            break;

                        case "MONEDA_MONTO_REFERENCIAL":
                            if (!UtilsStrings.IsNullOrEmpty(field))
                            {
                                if (sunatDeductions.SUNATReferenceValue == null)
                                    sunatDeductions.SUNATReferenceValue = new SUNATReferenceValueType();
                                if (sunatDeductions.SUNATReferenceValue.Amount == null)
                                    sunatDeductions.SUNATReferenceValue.Amount = new AmountType1();
                                // A non-empty currency field only triggers the write; the value
                                // stored as currencyID is the TipoMoneda member, not the field
                                // text. The other currency cases below follow the same rule.
                                sunatDeductions.SUNATReferenceValue.Amount.currencyID = TipoMoneda;
                            }
                            break;

                        // The travel-level cases all work on element 0 of SUNATValueTravel, which
                        // the first of them to run creates.
                        case "MONTO_REFERENCIAL_PRELIMINAR_VIAJE":
                            if (!UtilsStrings.IsNullOrEmpty(field))
                            {
                                if (sunatDeductions.SUNATReferenceValue == null)
                                    sunatDeductions.SUNATReferenceValue = new SUNATReferenceValueType();
                                if (sunatDeductions.SUNATReferenceValue.SUNATValueTravel == null)
                                    sunatDeductions.SUNATReferenceValue.SUNATValueTravel = new SUNATValueTravelType[] { new SUNATValueTravelType() };
                                if (sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].Amount == null)
                                    sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].Amount = new AmountType1();
                                sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].Amount.Value = UtilsStrings.ToDecimal(field, 2);
                            }
                            break;

                        case "MONEDA_MONTO_REFERENCIAL_PRELIMINAR_VIAJE":
                            if (!UtilsStrings.IsNullOrEmpty(field))
                            {
                                if (sunatDeductions.SUNATReferenceValue == null)
                                    sunatDeductions.SUNATReferenceValue = new SUNATReferenceValueType();
                                if (sunatDeductions.SUNATReferenceValue.SUNATValueTravel == null)
                                    sunatDeductions.SUNATReferenceValue.SUNATValueTravel = new SUNATValueTravelType[] { new SUNATValueTravelType() };
                                if (sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].Amount == null)
                                    sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].Amount = new AmountType1();
                                sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].Amount.currencyID = TipoMoneda;
                            }
                            break;

                        case "INDICA_FACTOR_RETORNO_VIAJE":
                            if (!UtilsStrings.IsNullOrEmpty(field))
                            {
                                if (sunatDeductions.SUNATReferenceValue == null)
                                    sunatDeductions.SUNATReferenceValue = new SUNATReferenceValueType();
                                if (sunatDeductions.SUNATReferenceValue.SUNATValueTravel == null)
                                    sunatDeductions.SUNATReferenceValue.SUNATValueTravel = new SUNATValueTravelType[] { new SUNATValueTravelType() };
                                // bool.Parse accepts only "true" or "false" in any letter case,
                                // with surrounding whitespace allowed. Other text, such as "1",
                                // throws FormatException, which is not caught in this method.
                                sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].ReturnabilityIndicator = new ReturnabilityIndicatorType { Value = bool.Parse(field) };
                            }
                            break;

                        case "PUNTO_ORIGEN_VIAJE":
                            if (!UtilsStrings.IsNullOrEmpty(field))
                            {
                                if (sunatDeductions.SUNATReferenceValue == null)
                                    sunatDeductions.SUNATReferenceValue = new SUNATReferenceValueType();
                                if (sunatDeductions.SUNATReferenceValue.SUNATValueTravel == null)
                                    sunatDeductions.SUNATReferenceValue.SUNATValueTravel = new SUNATValueTravelType[] { new SUNATValueTravelType() };
                                // Unlike the other cases, a new AddressType is built on every
                                // non-empty value, so the origin address carries only the street
                                // name of the last such record.
                                sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].OriginAddress = new AddressType();
                                sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].OriginAddress.StreetName = new StreetNameType { Value = field };
                            }
                            break;

                        case "PUNTO_DESTINO_VIAJE":
                            if (!UtilsStrings.IsNullOrEmpty(field))
                            {
                                if (sunatDeductions.SUNATReferenceValue == null)
                                    sunatDeductions.SUNATReferenceValue = new SUNATReferenceValueType();
                                if (sunatDeductions.SUNATReferenceValue.SUNATValueTravel == null)
                                    sunatDeductions.SUNATReferenceValue.SUNATValueTravel = new SUNATValueTravelType[] { new SUNATValueTravelType() };
                                // As with the origin point, the delivery address is rebuilt each
                                // time and keeps only the latest street name.
                                sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].DeliveryAddress = new AddressType();
                                sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].DeliveryAddress.StreetName = new StreetNameType { Value = field };
                            }
                            break;

                        // The vehicle-level cases add element 0 of SUNATValueVehicle under the
                        // first travel element; the effective load and its unit share one
                        // QuantityType1.
                        case "CARGA_EFECTIVA_TN_POR_VEHICULO":
                            if (!UtilsStrings.IsNullOrEmpty(field))
                            {
                                if (sunatDeductions.SUNATReferenceValue == null)
                                    sunatDeductions.SUNATReferenceValue = new SUNATReferenceValueType();
                                if (sunatDeductions.SUNATReferenceValue.SUNATValueTravel == null)
                                    sunatDeductions.SUNATReferenceValue.SUNATValueTravel = new SUNATValueTravelType[] { new SUNATValueTravelType() };
                                if (sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle == null)
                                    sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle = new SUNATValueVehicleType[] { new SUNATValueVehicleType() };
                                if (sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle[0].Quantity == null)
                                    sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle[0].Quantity = new QuantityType1();
                                sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle[0].Quantity.Value = UtilsStrings.ToDecimal(field, 2);
                            }
                            break;

                        case "UNIDAD_MEDIDA_CARGA_EFECTIVA_TN_POR_VEHICULO":
                            if (!UtilsStrings.IsNullOrEmpty(field))
                            {
                                if (sunatDeductions.SUNATReferenceValue == null)
                                    sunatDeductions.SUNATReferenceValue = new SUNATReferenceValueType();
                                if (sunatDeductions.SUNATReferenceValue.SUNATValueTravel == null)
                                    sunatDeductions.SUNATReferenceValue.SUNATValueTravel = new SUNATValueTravelType[] { new SUNATValueTravelType() };
                                if (sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle == null)
                                    sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle = new SUNATValueVehicleType[] { new SUNATValueVehicleType() };
                                if (sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle[0].Quantity == null)
                                    sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle[0].Quantity = new QuantityType1();
                                // The field text passes through GetUnidadMedidaUnitCode before it
                                // becomes unitCode.
                                sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle[0].Quantity.unitCode = GetUnidadMedidaUnitCode(field);
                                // Set together with unitCode because, in the Specified pattern
                                // used by XML-serializable classes, a false flag keeps the
                                // attribute from being written.
                                sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle[0].Quantity.unitCodeSpecified = true;
                            }
                            break;


                        // The reference amount per vehicle and its currency share the Amount of
                        // the first vehicle element, created by whichever of the two runs first.
                        case "MONTO_REFERENCIAL_POR_VEHICULO":
                            if (!UtilsStrings.IsNullOrEmpty(field))
                            {
                                if (sunatDeductions.SUNATReferenceValue == null)
                                    sunatDeductions.SUNATReferenceValue = new SUNATReferenceValueType();
                                if (sunatDeductions.SUNATReferenceValue.SUNATValueTravel == null)
                                    sunatDeductions.SUNATReferenceValue.SUNATValueTravel = new SUNATValueTravelType[] { new SUNATValueTravelType() };
                                if (sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle == null)
                                    sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle = new SUNATValueVehicleType[] { new SUNATValueVehicleType() };
                                if (sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle[0].Amount == null)
                                    sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle[0].Amount = new AmountType1();
                                sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle[0].Amount.Value = UtilsStrings.ToDecimal(field, 2);
                            }
                            break;

                        case "MONEDA_MONTO_REFERENCIAL_POR_VEHICULO":
                            if (!UtilsStrings.IsNullOrEmpty(field))
                            {
                                if (sunatDeductions.SUNATReferenceValue == null)
                                    sunatDeductions.SUNATReferenceValue = new SUNATReferenceValueType();
                                if (sunatDeductions.SUNATReferenceValue.SUNATValueTravel == null)
                                    sunatDeductions.SUNATReferenceValue.SUNATValueTravel = new SUNATValueTravelType[] { new SUNATValueTravelType() };
                                if (sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle == null)
                                    sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle = new SUNATValueVehicleType[] { new SUNATValueVehicleType() };
                                if (sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle[0].Amount == null)
                                    sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle[0].Amount = new AmountType1();
                                sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle[0].Amount.currencyID = TipoMoneda;
                            }
                            break;

                        // Vehicle configuration works at the transport level: element 0 of
                        // SUNATTransport under the first vehicle, which the payload and per-trip
                        // amount cases below also reuse.
                        case "CONFIGURACION_VEHICULAR":
                            if (!UtilsStrings.IsNullOrEmpty(field))
                            {
                                if (sunatDeductions.SUNATReferenceValue == null)
                                    sunatDeductions.SUNATReferenceValue = new SUNATReferenceValueType();
                                if (sunatDeductions.SUNATReferenceValue.SUNATValueTravel == null)
                                    sunatDeductions.SUNATReferenceValue.SUNATValueTravel = new SUNATValueTravelType[] { new SUNATValueTravelType() };
                                if (sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle == null)
                                    sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle = new SUNATValueVehicleType[] { new SUNATValueVehicleType() };
                                if (sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle[0].SUNATTransport == null)
                                    sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle[0].SUNATTransport = new SUNATTransportType[] { new SUNATTransportType() };
                                sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle[0].SUNATTransport[0].TransportMeansTypeCode = new TransportMeansTypeCodeType { Value = field };
                            }
                            break;

                        // Payload and its unit share the Quantity of the first transport element,
                        // as the effective-load pair does one level up.
                        case "CARGA_UTIL_TN_VEHICULO_EN_VIAJE":
                            if (!UtilsStrings.IsNullOrEmpty(field))
                            {
                                if (sunatDeductions.SUNATReferenceValue == null)
                                    sunatDeductions.SUNATReferenceValue = new SUNATReferenceValueType();
                                if (sunatDeductions.SUNATReferenceValue.SUNATValueTravel == null)
                                    sunatDeductions.SUNATReferenceValue.SUNATValueTravel = new SUNATValueTravelType[] { new SUNATValueTravelType() };
                                if (sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle == null)
                                    sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle = new SUNATValueVehicleType[] { new SUNATValueVehicleType() };
                                if (sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle[0].SUNATTransport == null)
                                    sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle[0].SUNATTransport = new SUNATTransportType[] { new SUNATTransportType() };
                                if (sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle[0].SUNATTransport[0].Quantity == null)
                                    sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle[0].SUNATTransport[0].Quantity = new QuantityType1();
                                sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle[0].SUNATTransport[0].Quantity.Value = UtilsStrings.ToDecimal(field, 2);
                            }
                            break;

                        case "UNIDAD_MEDIDA_CARGA_UTIL_VEHICULO_EN_VIAJE":
                            if (!UtilsStrings.IsNullOrEmpty(field))
                            {
                                if (sunatDeductions.SUNATReferenceValue == null)
                                    sunatDeductions.SUNATReferenceValue = new SUNATReferenceValueType();
                                if (sunatDeductions.SUNATReferenceValue.SUNATValueTravel == null)
                                    sunatDeductions.SUNATReferenceValue.SUNATValueTravel = new SUNATValueTravelType[] { new SUNATValueTravelType() };
                                if (sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle == null)
                                    sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle = new SUNATValueVehicleType[] { new SUNATValueVehicleType() };
                                if (sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle[0].SUNATTransport == null)
                                    sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle[0].SUNATTransport = new SUNATTransportType[] { new SUNATTransportType() };
                                if (sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle[0].SUNATTransport[0].Quantity == null)
                                    sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle[0].SUNATTransport[0].Quantity = new QuantityType1();
                                sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle[0].SUNATTransport[0].Quantity.unitCode = GetUnidadMedidaUnitCode(field);
                                // Needed for the same reason as the vehicle-level
                                // unitCodeSpecified above.
                                sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle[0].SUNATTransport[0].Quantity.unitCodeSpecified = true;
                            }
                            break;

                        // Amount and currency at the transport level share one AmountType1,
                        // created by whichever case comes first.
                        case "MONTO_REFERENCIAL_TM_VIAJE":
                            if (!UtilsStrings.IsNullOrEmpty(field))
                            {
                                if (sunatDeductions.SUNATReferenceValue == null)
                                    sunatDeductions.SUNATReferenceValue = new SUNATReferenceValueType();
                                if (sunatDeductions.SUNATReferenceValue.SUNATValueTravel == null)
                                    sunatDeductions.SUNATReferenceValue.SUNATValueTravel = new SUNATValueTravelType[] { new SUNATValueTravelType() };
                                if (sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle == null)
                                    sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle = new SUNATValueVehicleType[] { new SUNATValueVehicleType() };
                                if (sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle[0].SUNATTransport == null)
                                    sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle[0].SUNATTransport = new SUNATTransportType[] { new SUNATTransportType() };
                                if (sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle[0].SUNATTransport[0].Amount == null)
                                    sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle[0].SUNATTransport[0].Amount = new AmountType1();
                                sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle[0].SUNATTransport[0].Amount.Value = UtilsStrings.ToDecimal(field, 2);
                            }
                            break;

                        case "MONEDA_MONTO_REFERENCIAL_TM_VIAJE":
                            if (!UtilsStrings.IsNullOrEmpty(field))
                            {
                                if (sunatDeductions.SUNATReferenceValue == null)
                                    sunatDeductions.SUNATReferenceValue = new SUNATReferenceValueType();
                                if (sunatDeductions.SUNATReferenceValue.SUNATValueTravel == null)
                                    sunatDeductions.SUNATReferenceValue.SUNATValueTravel = new SUNATValueTravelType[] { new SUNATValueTravelType() };
                                if (sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle == null)
                                    sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle = new SUNATValueVehicleType[] { new SUNATValueVehicleType() };
                                if (sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle[0].SUNATTransport == null)
                                    sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle[0].SUNATTransport = new SUNATTransportType[] { new SUNATTransportType() };
                                if (sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle[0].SUNATTransport[0].Amount == null)
                                    sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle[0].SUNATTransport[0].Amount = new AmountType1();
                                // As in the other currency cases, TipoMoneda is stored and the
                                // field only decides whether it is.
                                sunatDeductions.SUNATReferenceValue.SUNATValueTravel[0].SUNATValueVehicle[0].SUNATTransport[0].Amount.currencyID = TipoMoneda;
                            }
                            break;

                        default:
                            break;
                    }
                }
            }
            // Assigned after every field and record has been applied; with at least one record
            // this replaces any SUNATDeductions already present, even with an empty node.
            additionalInformationType.SUNATDeductions = sunatDeductions;
        }

        /// <summary>
        /// Fills a new header on additionalDocumentInformation from the section's scalar fields:
        /// resolution number, printer, template, copies, cancellation flag and reason, and receiver
        /// ID. The header is created before any record is read, so a section with no records still
        /// replaces the old header with an empty one. Each value is copied as a string, and with
        /// several records each property keeps the value from the last record that wrote it.
        /// </summary>
        protected void FillAddInfoForGarrerenUblExtension(AdditionalDocumentInformation additionalDocumentInformation, SECCIONES_SUNAT seccion)
        {
            FiltrarListas(seccion.ToString(), out mapeosSeccion, out camposSUNATSeccion);
            int cantidadRegistros = GetCantidadRegistros(mapeosSeccion, camposSUNATSeccion);
            additionalDocumentInformation.Header = new AdditionalDocumentInformationHeader();

            foreach (CampoSUNAT campoSUNATEnSeccion in camposSUNATSeccion)
            {
                CampoSUNATErrores auxErrores = new CampoSUNATErrores();
                List<string> valoresCampoSUNAT = GetValoresCampoSUNAT(cantidadRegistros, mapeosSeccion, campoSUNATEnSeccion, ref auxErrores, false);
                // A null value list stops the whole field loop, so fields listed after it are not
                // applied; an empty list only skips this field.
                if (valoresCampoSUNAT == null)
                {
                    break;
                }
                else if (valoresCampoSUNAT.Count == 0)
                    continue;
                else if (auxErrores.Count != 0)
                {
                    Errores.AddRange(auxErrores);
                    continue;
                }

                // When cantidadRegistros is 0 this loop does not run and the header stays empty.
                for (int i = 0; i < cantidadRegistros; i++)
                {
                    int offset = i;
                    if (valoresCampoSUNAT.Count < cantidadRegistros) offset = 0;
                    string campo = valoresCampoSUNAT[offset];
                    switch (campoSUNATEnSeccion.Campo)
                    {
                        case "NRO_RESOLUCION_SUNAT":
                            if (!string.IsNullOrEmpty(campo))
                            {
                                additionalDocumentInformation.Header.TaxAuthorityResolutionNumber = campo;
                            }
                            break;

                        case "CODIGO_IMPRESORA":
                            if (!string.IsNullOrEmpty(campo))
                            {
                                additionalDocumentInformation.Header.Printer = campo;
                            }
                            break;

                        case "CODIGO_PLANTILLA":
                            if (!string.IsNullOrEmpty(campo))
                            {
                                additionalDocumentInformation.Header.PDFTemplate = campo;
                            }
                            break;

                        case "CANTIDAD_COPIAS":
                            if (!string.IsNullOrEmpty(campo))
                            {
                                additionalDocumentInformation.Header.Copies = campo;
                            }
                            break;

                        // Stored even when empty, so the cancellation flag reflects the last
                        // record, unlike the guarded properties above.
                        case "ES_BAJA":
                            additionalDocumentInformation.Header.isCancel = campo;
                            break;

                        // isCancel holds only what ES_BAJA has set so far. The reason is kept only
                        // if ES_BAJA comes earlier in camposSUNATSeccion and its value is exactly
                        // "1"; a flag such as "true" drops the reason.
                        case "MOTIVO_BAJA":
                            //Nodo motivo de baja obligatorio si el nodo de obj cancelacion es igual a 1
                            if (additionalDocumentInformation.Header.isCancel == "1")
                            {
                                if (!string.IsNullOrEmpty(campo))
                                {
                                    additionalDocumentInformation.Header.CancelReason = campo;
                                }
                            }
                            break;

                        // The receiver ID is copied without an empty check, so an empty value
                        // overwrites one set by an earlier record.
                        case "RUC_COMPRADOR_RECEPTOR":
                            additionalDocumentInformation.Header.IDRecept = campo;
                            break;

                        // These fields are matched but write nothing, behaving the same as the
                        // default case.
                        case "CDP_TIPO":
                            break;

                        case "CAMPO_ADICIONAL":
                            break;


                        case "TOTAL_IMPUESTOS":
                            break;

                        case "TOTAL_DESCUENTOS":
                            break;

                        case "FECHA_VENCIMIENTO":
                            break;

                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Builds one note per record from CODIGO_NOTA and DESCRIPCION_NOTA and appends them to the
        /// shared _additionalDocumentInformation list; nothing is written to a header here. In this
        /// file that list reaches a header only through the last line of
        /// CreateSummaryChargesAndDiscountsElementsInGarrerenUblExtension, so this method must run
        /// first for its notes to appear there.
        /// </summary>
        protected void FillNotesForGarrerenUblExtension(SECCIONES_SUNAT seccion)
        {
            List<AdditionalDocumentInformationHeaderAdditionalProperty> notes = new List<AdditionalDocumentInformationHeaderAdditionalProperty>();

            FiltrarListas(seccion.ToString(), out mapeosSeccion, out camposSUNATSeccion);
            int cantidadRegistros = GetCantidadRegistros(mapeosSeccion, camposSUNATSeccion);

            if (cantidadRegistros == 0)
                return;

            // One empty entry is created per record up front, so notes[i] can be indexed by record
            // number whichever field comes first. A record with no code or description still
            // yields an entry, with null ID or Value.
            for (int i = 0; i < cantidadRegistros; i++)
                notes.Add(new AdditionalDocumentInformationHeaderAdditionalProperty());

            foreach (CampoSUNAT campoSUNATEnSeccion in camposSUNATSeccion)
            {
                CampoSUNATErrores auxErrores = new CampoSUNATErrores();
                List<string> valoresCampoSUNAT = GetValoresCampoSUNAT(cantidadRegistros, mapeosSeccion, campoSUNATEnSeccion, ref auxErrores, false);
                // As in the other builders, a field with errors is reported and skipped, so none
                // of its values reach the notes.
                if (valoresCampoSUNAT.Count == 0)
                    continue;
                else if (auxErrores.Count != 0)
                {
                    Errores.AddRange(auxErrores);
                    continue;
                }

                for (int i = 0; i < cantidadRegistros; i++)
                {
                    int offset = i;
                    // Same rule as above: with fewer values than records, every note receives the
                    // first value.
                    if (valoresCampoSUNAT.Count < cantidadRegistros) offset = 0;
                    string field = valoresCampoSUNAT[offset];
                    switch (campoSUNATEnSeccion.Campo)
                    {
                        // Code and description are copied without an empty check, so an empty
                        // value becomes an empty ID or Value rather than staying null.
                        case "CODIGO_NOTA":
                            notes[i].ID = field;
                            break;
                        case "DESCRIPCION_NOTA":
                            notes[i].Value = field;
                            break;
                        default:
                            break;
                    }
                }
            }
            // Now add the notes in the reference variable _additionalDocumentInformation to be able to add the SUNAT Section elements in
            // the extension section attribute "AdditionalProperty"
            _additionalDocumentInformation.AddRange(notes.ToArray());
        }

        /// <summary>
        /// Turns each non-empty PORCENTAJE_DESCUENTO_IDE value into a discount entry with a
        /// sequential ID and appends it to _additionalDocumentInformation. It then sets the
        /// header's AdditionalProperty to the whole list, which also holds entries added earlier,
        /// such as notes. addDocInfoGarreren.Header must already exist, since the last line
        /// dereferences it even with no records.
        /// </summary>
        protected void CreateSummaryChargesAndDiscountsElementsInGarrerenUblExtension(AdditionalDocumentInformation addDocInfoGarreren, SECCIONES_SUNAT sunatSection)
        {
            FiltrarListas(sunatSection.ToString(), out mapeosSeccion, out camposSUNATSeccion);
            int cantidadRegistros = GetCantidadRegistros(mapeosSeccion, camposSUNATSeccion);

            // One blank entry per record, so the discount for record j can be filled in place at
            // index j.
            List<AdditionalDocumentInformationHeaderAdditionalProperty> descuentosElements = new List<AdditionalDocumentInformationHeaderAdditionalProperty>();

            //Allocate memory for the discount elements of the section
            if (cantidadRegistros > 0)
            {
                // This array and the blank entries the loop puts in it are replaced by the final
                // assignment; while the loop runs they keep every slot non-null.
                addDocInfoGarreren.Header.AdditionalProperty = new AdditionalDocumentInformationHeaderAdditionalProperty[cantidadRegistros];
                for (int j = 0; j < cantidadRegistros; j++)
                    descuentosElements.Add(new AdditionalDocumentInformationHeaderAdditionalProperty());
            }

            foreach (CampoSUNAT campoSUNATEnSeccion in camposSUNATSeccion)
            {
                CampoSUNATErrores auxErrores = new CampoSUNATErrores();
                List<string> valoresCampoSUNAT = GetValoresCampoSUNAT(cantidadRegistros, mapeosSeccion, campoSUNATEnSeccion, ref auxErrores, false);
                if (valoresCampoSUNAT.Count == 0)
                    continue;
                else if (auxErrores.Count != 0)
                {
                    Errores.AddRange(auxErrores);
                    continue;
                }

                // i counts written discounts and starts again at 1 for each field. If records 1
                // and 3 have values and record 2 is empty, the IDs are D001 and D002, with no gap.
                int i = 1;
                for (int j = 0; j < cantidadRegistros; j++)
                {
                    int offset = j;
                    // With a single value for three records, the same percentage is written three
                    // times, as D001, D002 and D003.
                    if (valoresCampoSUNAT.Count < cantidadRegistros) offset = 0;
                    string field = valoresCampoSUNAT[offset];

                    // iterate over the number of elements
                    if (addDocInfoGarreren.Header.AdditionalProperty[j] == null)
                        addDocInfoGarreren.Header.AdditionalProperty[j] = new AdditionalDocumentInformationHeaderAdditionalProperty();

                    // Only the discount percentage is handled; other fields of the section are
                    // still read and validated but add no entry.
                    switch (campoSUNATEnSeccion.Campo)
                    {
                        case "PORCENTAJE_DESCUENTO_IDE":
                            if (!string.IsNullOrEmpty(field))
                            {
                                // The decimal is formatted with the current culture and any comma
                                // is then turned into a dot, so a culture that writes 12.5 as
                                // "12,5" still yields "12.5".
                                descuentosElements[j].Value = UtilsStrings.ToDecimal(field).ToString().Replace(",", ".");
                                descuentosElements[j].ID = "D00" + (i.ToString());
                                // Only non-empty discounts are appended, so records without a
                                // percentage leave nothing in the output list.
                                _additionalDocumentInformation.Add(descuentosElements[j]);

                                i++;
                            }
                            break;

                        default:
                            break;
                    }
                }
            }
            // Passing the Additional Info elements
            addDocInfoGarreren.Header.AdditionalProperty = _additionalDocumentInformation.ToArray();
        }

        /// <summary>
        /// Credit- and debit-note version of the notes builder: CODIGO and DESCRIPCION fill one
        /// entry per record. The result replaces
        /// additionalDocumentInformation.Header.AdditionalProperty directly instead of going
        /// through _additionalDocumentInformation. Header must already exist; with no records the
        /// method returns before touching it and leaves any earlier array in place.
        /// </summary>
        protected void FillNotesForGarrerenUblExtensionCreditAndDebitNote(AdditionalDocumentInformation additionalDocumentInformation , SECCIONES_SUNAT seccion)
        {
            List<AdditionalDocumentInformationHeaderAdditionalProperty> notes = new List<AdditionalDocumentInformationHeaderAdditionalProperty>();

            FiltrarListas(seccion.ToString(), out mapeosSeccion, out camposSUNATSeccion);
            int cantidadRegistros = GetCantidadRegistros(mapeosSeccion, camposSUNATSeccion);

            if (cantidadRegistros == 0)
                return;

            // Entries are created per record up front, so an ID and a Value coming from different
            // fields end up on the same entry for record i.
            for (int i = 0; i < cantidadRegistros; i++)
                notes.Add(new AdditionalDocumentInformationHeaderAdditionalProperty());

            foreach (CampoSUNAT campoSUNATEnSeccion in camposSUNATSeccion)
            {
                CampoSUNATErrores auxErrores = new CampoSUNATErrores();
                List<string> valoresCampoSUNAT = GetValoresCampoSUNAT(cantidadRegistros, mapeosSeccion, campoSUNATEnSeccion, ref auxErrores, false);
                // A field with errors is reported to Errores and leaves its part of every entry
                // unset; a field with no values is skipped before its errors are looked at.
                if (valoresCampoSUNAT.Count == 0)
                    continue;
                else if (auxErrores.Count != 0)
                {
                    Errores.AddRange(auxErrores);
                    continue;
                }

                for (int i = 0; i < cantidadRegistros; i++)
                {
                    int offset = i;
                    if (valoresCampoSUNAT.Count < cantidadRegistros) offset = 0;
                    string field = valoresCampoSUNAT[offset];
                    // Any other field name is ignored; empty values are copied unchanged into ID
                    // or Value.
                    switch (campoSUNATEnSeccion.Campo)
                    {
                        case "CODIGO":
                            notes[i].ID = field;
                            break;
                        case "DESCRIPCION":
                            notes[i].Value = field;
                            break;
                        default:
                            break;
                    }
                }
            }
            // Set the notes as the extension section attribute "AdditionalProperty"
            additionalDocumentInformation.Header.AdditionalProperty = notes.ToArray();
        }
    }
}
