/*
 * Turns the values mapped to a SUNAT section into UBL 2.1 objects: the receptor as
 * AccountingCustomerParty, the buyer as BuyerCustomerParty, delivery addresses per summary record,
 * a tax total, legend notes and payment terms. Each section builder first calls FiltrarListas with
 * the section name, which fills the shared instance fields mapeosSeccion and camposSUNATSeccion.
 * It then reads values through GetValorCampoSUNAT or GetValoresCampoSUNAT and switches on the
 * field name. Many cases write only when an earlier field has already created the parent object,
 * so the order of fields in camposSUNATSeccion decides what is kept. Receptor number and type are
 * also copied into Hash and CDP, and three of the builders append value errors to Errores.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Schema;

using log4net;

using Common.Entities.Mapeo;
using Common.Entities.Esquema;
using Common.Support;

namespace Common.Entities.UBL.ParsersUBL21
{
    public partial class CDPSUNAT
    {

        /// <summary>
        /// Static logger shared by every instance of the class, obtained by a fixed logger name
        /// rather than by the class type.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger("Garreren.FEPEOSE.PreSC.ConsoleTest");


        /// <summary>
        /// Builds the single AccountingCustomerParty entry from one value per field. Fields are
        /// handled only for INFORMACION_RECEPTOR and OPERACION_CUENTA_ADQUIRIENTE; for any other
        /// section the entry is still returned, with its one-slot PartyIdentification and
        /// PartyLegalEntity arrays still holding null.
        /// </summary>
        protected Dictionary<string, UBL21.CustomerPartyType> GetPartyIdentificationType(Constantes.SECCIONES_SUNAT seccion)
        {
            var dictActores = new Dictionary<string, UBL21.CustomerPartyType>();

            try
            {
                // Refills the shared mapeosSeccion and camposSUNATSeccion fields for this section;
                // the loop below reads them, so they must not be refiltered for another section
                // until this method returns.
                FiltrarListas(seccion.ToString(), out mapeosSeccion, out camposSUNATSeccion);

                string valueStr = string.Empty;
                // Both arrays get exactly one slot, and slot 0 stays null until the
                // document-number or company-name field fills it; the later cases test those nulls
                // to decide whether they may write.
                dictActores["AccountingCustomerParty"] = new UBL21.CustomerPartyType() { Party = new UBL21.PartyType() { PartyIdentification = new UBL21.PartyIdentificationType[1], PartyLegalEntity = new UBL21.PartyLegalEntityType[1] } };

                foreach (var campoSUNAT in camposSUNATSeccion)
                {
                    var errores = new CampoSUNATErrores();
                    // errores is a fresh collector for each field and is not read again in this
                    // method.
                    valueStr = GetValorCampoSUNAT(campoSUNAT, ref errores);

                    if (Constantes.SECCIONES_SUNAT.INFORMACION_RECEPTOR == seccion || Constantes.SECCIONES_SUNAT.OPERACION_CUENTA_ADQUIRIENTE == seccion)
                    {
                        switch (campoSUNAT.Campo)
                        {
                            case "RECEPTOR_DOCUMENTO":
                            case "NUMERO_DOCUMENTO_IDENTIDAD_OCA":

                                // Slot 0 is set even when the value is empty, replacing any
                                // identification set before, and the number is mirrored into Hash
                                // and CDP.
                                dictActores["AccountingCustomerParty"].Party.PartyIdentification[0] = new UBL21.PartyIdentificationType()
                                {
                                    ID = new UBL21.IDType() { Value = valueStr }
                                };
                                this.Hash.NumeroDocumentoReceptor = valueStr;
                                this.CDP.NroDocReceptor = valueStr;
                                break;
                            case "RECEPTOR_TIPO_DOCUMENTO":
                            case "TIPO_DOCUMENTO_IDENTIDAD_OCA":
                                if (string.IsNullOrEmpty(valueStr) || dictActores["AccountingCustomerParty"].Party.PartyIdentification[0] == null) continue;
                                // Is skipped unless the document-number field has already filled
                                // slot 0, because slot 0 and its ID are dereferenced here.
                                dictActores["AccountingCustomerParty"].Party.PartyIdentification[0].ID.schemeID = valueStr;
                                // The scheme name, agency and URI are fixed text; only schemeID
                                // comes from the mapped type code.
                                dictActores["AccountingCustomerParty"].Party.PartyIdentification[0].ID.schemeName = "Documento de Identidad";
                                dictActores["AccountingCustomerParty"].Party.PartyIdentification[0].ID.schemeAgencyName = "PE:SUNAT";
                                dictActores["AccountingCustomerParty"].Party.PartyIdentification[0].ID.schemeURI = "urn:pe:gob:sunat:cpe:see:gem:catalogos:catalogo06";

                                this.Hash.TipoDocumentoReceptor = valueStr;
                                this.CDP.CodDocReceptor = valueStr;
                                break;

                            case "RECEPTOR_RAZON_SOCIAL":
                                if (!string.IsNullOrEmpty(valueStr))
                                {
                                    // Replaces the whole legal entity, so this field has to come
                                    // before the address and other-participant fields: they write
                                    // only when slot 0 is non-null, and anything they wrote
                                    // earlier would be discarded if this ran after them.
                                    dictActores["AccountingCustomerParty"].Party.PartyLegalEntity[0] = new UBL21.PartyLegalEntityType()
                                    {
                                        RegistrationName = new UBL21.RegistrationNameType() { Value = valueStr }
                                    };
                                }
                                break;
                            case "RECEPTOR_CODIGO_UBIGEO":
                                if (!string.IsNullOrEmpty(valueStr) && dictActores["AccountingCustomerParty"].Party.PartyLegalEntity[0] != null)
                                {
                                    // Assigns a fresh address instead of reusing an existing one
                                    // with ?? as the other address fields do, so any address part
                                    // written by an earlier field is replaced; the ubigeo goes
                                    // into the address ID with INEI scheme attributes.
                                    dictActores["AccountingCustomerParty"].Party.PartyLegalEntity[0].RegistrationAddress = new UBL21.AddressType() { ID = new UBL21.IDType() };
                                    dictActores["AccountingCustomerParty"].Party.PartyLegalEntity[0].RegistrationAddress.ID.Value = valueStr;
                                    dictActores["AccountingCustomerParty"].Party.PartyLegalEntity[0].RegistrationAddress.ID.schemeAgencyName = "PE:INEI";
                                    dictActores["AccountingCustomerParty"].Party.PartyLegalEntity[0].RegistrationAddress.ID.schemeName = "Ubigeos";

                                }
                                break;
                            case "RECEPTOR_DIRECCION":
                                if (!string.IsNullOrEmpty(valueStr) && dictActores["AccountingCustomerParty"].Party.PartyLegalEntity[0] != null)
                                {
                                    dictActores["AccountingCustomerParty"].Party.PartyLegalEntity[0].RegistrationAddress = dictActores["AccountingCustomerParty"].Party.PartyLegalEntity[0].RegistrationAddress ?? new UBL21.AddressType();
                                    // The address line array is recreated with one slot on each
                                    // call, so a later non-empty address value replaces the
                                    // earlier line.
                                    dictActores["AccountingCustomerParty"].Party.PartyLegalEntity[0].RegistrationAddress.AddressLine = new UBL21.AddressLineType[1];
                                    dictActores["AccountingCustomerParty"].Party.PartyLegalEntity[0].RegistrationAddress.AddressLine[0] = new UBL21.AddressLineType() { Line = new UBL21.LineType() };
                                    dictActores["AccountingCustomerParty"].Party.PartyLegalEntity[0].RegistrationAddress.AddressLine[0].Line.Value = valueStr;
                                }
                                break;
                            case "RECEPTOR_URBANIZACION":
                                if (!string.IsNullOrEmpty(valueStr) && dictActores["AccountingCustomerParty"].Party.PartyLegalEntity[0] != null)
                                {
                                    dictActores["AccountingCustomerParty"].Party.PartyLegalEntity[0].RegistrationAddress = dictActores["AccountingCustomerParty"].Party.PartyLegalEntity[0].RegistrationAddress ?? new UBL21.AddressType();
                                    dictActores["AccountingCustomerParty"].Party.PartyLegalEntity[0].RegistrationAddress.CitySubdivisionName = new UBL21.CitySubdivisionNameType() { Value = valueStr };
                                }
                                break;

                            case "RECEPTOR_DEPARTAMENTO":
                                if (!string.IsNullOrEmpty(valueStr) && dictActores["AccountingCustomerParty"].Party.PartyLegalEntity[0] != null)
                                {
                                    dictActores["AccountingCustomerParty"].Party.PartyLegalEntity[0].RegistrationAddress = dictActores["AccountingCustomerParty"].Party.PartyLegalEntity[0].RegistrationAddress ?? new UBL21.AddressType();
                                    dictActores["AccountingCustomerParty"].Party.PartyLegalEntity[0].RegistrationAddress.CountrySubentity = new UBL21.CountrySubentityType() { Value = valueStr };
                                }
                                break;
                            case "RECEPTOR_PROVINCIA":
                                if (!string.IsNullOrEmpty(valueStr) && dictActores["AccountingCustomerParty"].Party.PartyLegalEntity[0] != null)
                                {
                                    dictActores["AccountingCustomerParty"].Party.PartyLegalEntity[0].RegistrationAddress = dictActores["AccountingCustomerParty"].Party.PartyLegalEntity[0].RegistrationAddress ?? new UBL21.AddressType();
                                    dictActores["AccountingCustomerParty"].Party.PartyLegalEntity[0].RegistrationAddress.CityName = new UBL21.CityNameType() { Value = valueStr };
                                }
                                break;
                            case "RECEPTOR_DISTRITO":
                                if (!string.IsNullOrEmpty(valueStr) && dictActores["AccountingCustomerParty"].Party.PartyLegalEntity[0] != null)
                                {
                                    dictActores["AccountingCustomerParty"].Party.PartyLegalEntity[0].RegistrationAddress = dictActores["AccountingCustomerParty"].Party.PartyLegalEntity[0].RegistrationAddress ?? new UBL21.AddressType();
                                    dictActores["AccountingCustomerParty"].Party.PartyLegalEntity[0].RegistrationAddress.District = new UBL21.DistrictType() { Value = valueStr };
                                }
                                break;
                            case "RECEPTOR_CODIGO_PAIS":

                                if (!string.IsNullOrEmpty(valueStr) && dictActores["AccountingCustomerParty"].Party.PartyLegalEntity[0] != null)
                                {
                                    dictActores["AccountingCustomerParty"].Party.PartyLegalEntity[0].RegistrationAddress = dictActores["AccountingCustomerParty"].Party.PartyLegalEntity[0].RegistrationAddress ?? new UBL21.AddressType();
                                    // The mapped value is stored with fixed ISO 3166-1 list
                                    // attributes; it is not checked against that list here.
                                    dictActores["AccountingCustomerParty"].Party.PartyLegalEntity[0].RegistrationAddress.Country = new UBL21.CountryType() { IdentificationCode = new UBL21.IdentificationCodeType() };
                                    dictActores["AccountingCustomerParty"].Party.PartyLegalEntity[0].RegistrationAddress.Country.IdentificationCode.Value = valueStr;
                                    dictActores["AccountingCustomerParty"].Party.PartyLegalEntity[0].RegistrationAddress.Country.IdentificationCode.listID = "ISO 3166-1";
                                    dictActores["AccountingCustomerParty"].Party.PartyLegalEntity[0].RegistrationAddress.Country.IdentificationCode.listAgencyName = "United Nations Economic Commission for Europe";
                                    dictActores["AccountingCustomerParty"].Party.PartyLegalEntity[0].RegistrationAddress.Country.IdentificationCode.listName = "Country";
                                }

                                break;
                            case "RECEPTOR_EMAILS":
                                if (!string.IsNullOrEmpty(valueStr))
                                {
                                    // The contact is rebuilt for each non-empty value and the
                                    // whole value is stored as one ElectronicMail value.
                                    dictActores["AccountingCustomerParty"].Party.Contact = new UBL21.ContactType() { ElectronicMail = new UBL21.ElectronicMailType() };
                                    dictActores["AccountingCustomerParty"].Party.Contact.ElectronicMail.Value = valueStr;
                                }
                                break;

                            case "DOCUMENTO_IDENTIDAD_OTROS_PARTICIPANTES":

                                if (!string.IsNullOrEmpty(valueStr) && dictActores["AccountingCustomerParty"].Party.PartyLegalEntity[0] != null)
                                {

                                    // The shareholder array is given two slots but only slot 0 is
                                    // filled, so slot 1 stays null; each non-empty value rebuilds
                                    // the array, dropping a participant type or name set before
                                    // it.
                                    dictActores["AccountingCustomerParty"].Party.PartyLegalEntity[0].ShareholderParty = new UBL21.ShareholderPartyType[2];
                                    dictActores["AccountingCustomerParty"].Party.PartyLegalEntity[0].ShareholderParty[0] = new UBL21.ShareholderPartyType() { Party = new UBL21.PartyType() { PartyIdentification = new UBL21.PartyIdentificationType[1] } };

                                    dictActores["AccountingCustomerParty"].Party.PartyLegalEntity[0].ShareholderParty[0].Party.PartyIdentification[0] = new UBL21.PartyIdentificationType();
                                    dictActores["AccountingCustomerParty"].Party.PartyLegalEntity[0].ShareholderParty[0].Party.PartyIdentification[0].ID = new UBL21.IDType();
                                    dictActores["AccountingCustomerParty"].Party.PartyLegalEntity[0].ShareholderParty[0].Party.PartyIdentification[0].ID.Value = valueStr;
                                }
                                break;
                            case "TIPO_DOCUMENTO_IDENTIDAD_OTROS_PARTICIPANTES":
                                if (!string.IsNullOrEmpty(valueStr))
                                {
                                    // Is skipped unless ShareholderParty[0] exists, so the
                                    // participant document field must be mapped before its type.
                                    if (dictActores["AccountingCustomerParty"].Party.PartyLegalEntity[0] != null && dictActores["AccountingCustomerParty"].Party.PartyLegalEntity[0].ShareholderParty != null && dictActores["AccountingCustomerParty"].Party.PartyLegalEntity[0].ShareholderParty[0] != null && dictActores["AccountingCustomerParty"].Party.PartyLegalEntity[0].ShareholderParty[0].Party.PartyIdentification != null && dictActores["AccountingCustomerParty"].Party.PartyLegalEntity[0].ShareholderParty[0].Party.PartyIdentification.Count() > 0)
                                    {
                                        var _participanteIdentitySet = dictActores["AccountingCustomerParty"].Party.PartyLegalEntity[0].ShareholderParty[0].Party.PartyIdentification[0];
                                        _participanteIdentitySet.ID.schemeID = valueStr;
                                        _participanteIdentitySet.ID.schemeName = "Documento de Identidad";
                                        _participanteIdentitySet.ID.schemeAgencyName = "PE:SUNAT";
                                        _participanteIdentitySet.ID.schemeURI = "urn:pe:gob:sunat:cpe:see:gem:catalogos:catalogo06";
                                    }
                                }
                                break;

                            case "APELLIDOS_NOMBRES_OTROS_PARTICIPANTES":
                                if (!string.IsNullOrEmpty(valueStr) && dictActores["AccountingCustomerParty"].Party.PartyLegalEntity[0] != null && dictActores["AccountingCustomerParty"].Party.PartyLegalEntity[0].ShareholderParty != null && dictActores["AccountingCustomerParty"].Party.PartyLegalEntity[0].ShareholderParty[0] != null)
                                {
                                    // Needs ShareholderParty[0] from the participant document
                                    // field; the name is stored in a one-slot legal entity inside
                                    // that participant's own party.
                                    dictActores["AccountingCustomerParty"].Party.PartyLegalEntity[0].ShareholderParty[0].Party.PartyLegalEntity = new UBL21.PartyLegalEntityType[1];
                                    dictActores["AccountingCustomerParty"].Party.PartyLegalEntity[0].ShareholderParty[0].Party.PartyLegalEntity[0] = new UBL21.PartyLegalEntityType();

                                    dictActores["AccountingCustomerParty"].Party.PartyLegalEntity[0].ShareholderParty[0].Party.PartyLegalEntity[0].RegistrationName = new UBL21.RegistrationNameType();
                                    dictActores["AccountingCustomerParty"].Party.PartyLegalEntity[0].ShareholderParty[0].Party.PartyLegalEntity[0].RegistrationName.Value = valueStr;
                                }
                                break;

                        }
                    }


                }

                return dictActores;
            }
            catch (Exception ex)
            {
                throw ex; ;
            }
        }
        /// <summary>
        /// Builds the BuyerCustomerParty entry, reading each field's values per record through
        /// GetValoresCampoSUNAT with the section's record count. Only the document number and its
        /// type are mapped; other fields in the section are read and error-checked but otherwise
        /// ignored.
        /// </summary>
        protected Dictionary<string, UBL21.CustomerPartyType> GetPartyIdentificationOCAType(Constantes.SECCIONES_SUNAT seccion)
        {
            var dictActores = new Dictionary<string, UBL21.CustomerPartyType>();

            try
            {
                FiltrarListas(seccion.ToString(), out mapeosSeccion, out camposSUNATSeccion);
                // The record count is passed to GetValoresCampoSUNAT and compared with the
                // returned list length below.
                var cantidadRegistros = GetCantidadRegistros(mapeosSeccion, camposSUNATSeccion);
                string valueStr = string.Empty;
                // The entry is created before the loop, so the returned dictionary always holds
                // the BuyerCustomerParty key, even when no field has a value.
                dictActores["BuyerCustomerParty"] = new UBL21.CustomerPartyType() { Party = new UBL21.PartyType() { PartyIdentification = new UBL21.PartyIdentificationType[1], PartyLegalEntity = new UBL21.PartyLegalEntityType[1] } };
                int i = 0;
                while (i < camposSUNATSeccion.Count())
                {
                    var campoSUNAT = camposSUNATSeccion.ElementAt(i);

                    var errores = new CampoSUNATErrores();
                    List<string> valuesList = GetValoresCampoSUNAT(cantidadRegistros, mapeosSeccion, campoSUNAT, ref errores, false);
                    // A null or empty value list skips the field before its errors are looked at.
                    if (valuesList == null || valuesList.Count == 0) { i++; continue; }

                    // Value errors for a field are added to the shared Errores list and that field
                    // is then skipped without mapping anything.
                    if (errores.Count > 0)
                    {
                        Errores.AddRange(errores);
                        i++;
                        continue;
                    }

                    // Only the first value of a field is read, and only when the list is no longer
                    // than the record count; for example, with one record and a one-item list,
                    // valueStr becomes valuesList[0].
                    int sCantidadItem = i;
                    if (valuesList.Count <= cantidadRegistros)
                    {
                        sCantidadItem = 0;
                        valueStr = valuesList[sCantidadItem];
                    }

                    // Same section filter as in GetPartyIdentificationType: for other sections
                    // values are still read and errors recorded, but nothing is mapped.
                    if (Constantes.SECCIONES_SUNAT.INFORMACION_RECEPTOR == seccion || Constantes.SECCIONES_SUNAT.OPERACION_CUENTA_ADQUIRIENTE == seccion)
                    {
                        switch (campoSUNAT.Campo)
                        {
                            case "RECEPTOR_DOCUMENTO":
                            case "NUMERO_DOCUMENTO_IDENTIDAD_OCA":

                                // An empty number leaves slot 0 null, which in turn makes the type
                                // case below skip.
                                if (!string.IsNullOrEmpty(valueStr))
                                {
                                    if (dictActores["BuyerCustomerParty"] == null)
                                    {
                                        dictActores["BuyerCustomerParty"] = new UBL21.CustomerPartyType() { Party = new UBL21.PartyType() { PartyIdentification = new UBL21.PartyIdentificationType[1], PartyLegalEntity = new UBL21.PartyLegalEntityType[1] } };
                                    }
                                    dictActores["BuyerCustomerParty"].Party.PartyIdentification[0] = new UBL21.PartyIdentificationType()
                                    {
                                        ID = new UBL21.IDType() { Value = valueStr }
                                    };
                                    this.Hash.NumeroDocumentoReceptor = valueStr;
                                    this.CDP.NroDocReceptor = valueStr;

                                }
                                break;
                            case "RECEPTOR_TIPO_DOCUMENTO":
                            case "TIPO_DOCUMENTO_IDENTIDAD_OCA":

                                if (dictActores["BuyerCustomerParty"] == null)
                                {
                                    dictActores["BuyerCustomerParty"] = new UBL21.CustomerPartyType() { Party = new UBL21.PartyType() { PartyIdentification = new UBL21.PartyIdentificationType[1], PartyLegalEntity = new UBL21.PartyLegalEntityType[1] } };
                                }



                                // The type is applied only after a number has filled slot 0, so
                                // the number field must precede its type in the section's field
                                // order.
                                if (!string.IsNullOrEmpty(valueStr) && dictActores["BuyerCustomerParty"].Party.PartyIdentification[0] != null)
                                {
                                    dictActores["BuyerCustomerParty"].Party.PartyIdentification[0].ID.schemeID = valueStr;
                                    dictActores["BuyerCustomerParty"].Party.PartyIdentification[0].ID.schemeName = "Documento de Identidad";
                                    dictActores["BuyerCustomerParty"].Party.PartyIdentification[0].ID.schemeAgencyName = "PE:SUNAT";
                                    dictActores["BuyerCustomerParty"].Party.PartyIdentification[0].ID.schemeURI = "urn:pe:gob:sunat:cpe:see:gem:catalogos:catalogo06";

                                    this.Hash.TipoDocumentoReceptor = valueStr;
                                    this.CDP.CodDocReceptor = valueStr;
                                }
                                break;



                        }
                    }
                    i++;
                }

                return dictActores;
            }
            catch (Exception ex)
            {
                throw ex; ;
            }
        }


        /// <summary>
        /// Builds one DeliveryType per record of the section, each holding an address under
        /// Shipment.Delivery.DeliveryAddress, and returns an empty list when the section has no
        /// records.
        /// </summary>
        protected List<UBL21.DeliveryType> FillRegistrosBoletasGuiaResumen(Constantes.SECCIONES_SUNAT seccion)
        {

            var deliveriesListReturn = new List<UBL21.DeliveryType>();


            FiltrarListas(seccion.ToString(), out mapeosSeccion, out camposSUNATSeccion);
            var cantidadRegistros = GetCantidadRegistros(mapeosSeccion, camposSUNATSeccion);

            if (cantidadRegistros == 0) return deliveriesListReturn;

            // Slots are created on demand by EnsureDeliveryAddressBGR, so a record for which every
            // field is empty stays null in this array.
            UBL21.DeliveryType[] deliveries = new global::UBL21.DeliveryType[cantidadRegistros];


            foreach (var campoSUNAT in camposSUNATSeccion)
            {
                var errores = new CampoSUNATErrores();
                var valores = GetValoresCampoSUNAT(cantidadRegistros, mapeosSeccion, campoSUNAT, ref errores, false);
                // A field with no values is skipped; one with value errors is reported in Errores
                // and skipped for all records.
                if (valores.Count == 0) continue;

                if (errores.Count > 0)
                {
                    Errores.AddRange(errores);
                    continue;
                }

                for (var i = 0; i < cantidadRegistros; i++)
                {
                    var pos = i;
                    // Fewer values than records means the first value is shared by every record;
                    // for example, 1 value and 3 records gives pos 0 for i = 0, 1 and 2, so all
                    // three deliveries get the same value.
                    if (valores.Count < cantidadRegistros) pos = 0;

                    switch (campoSUNAT.Campo)
                    {
                        case "CODIGO_BGR":
                            if (!string.IsNullOrEmpty(valores[pos]))
                            {
                                // Creates the delivery for this record unless an earlier field
                                // already did.
                                EnsureDeliveryAddressBGR(deliveries, i);

                                // The ubigeo goes into the address ID with INEI scheme attributes,
                                // replacing any ID set before.
                                deliveries[i].Shipment.Delivery.DeliveryAddress.ID = new UBL21.IDType();
                                deliveries[i].Shipment.Delivery.DeliveryAddress.ID.Value = valores[pos];
                                deliveries[i].Shipment.Delivery.DeliveryAddress.ID.schemeAgencyName = "PE:INEI";
                                deliveries[i].Shipment.Delivery.DeliveryAddress.ID.schemeName = "Ubigeos";
                            }
                            break;
                        case "DIRECCION_BGR":
                            if (!string.IsNullOrEmpty(valores[pos]))
                            {
                                EnsureDeliveryAddressBGR(deliveries, i);
                                deliveries[i].Shipment.Delivery.DeliveryAddress.AddressLine = new UBL21.AddressLineType[cantidadRegistros];
                                deliveries[i].Shipment.Delivery.DeliveryAddress.AddressLine[i] = new UBL21.AddressLineType() { Line = new UBL21.LineType() };
                                deliveries[i].Shipment.Delivery.DeliveryAddress.AddressLine[i].Line.Value = valores[pos];
                            }
                            break;
                        case "URBANIZACION_BGR":
                            if (!string.IsNullOrEmpty(valores[pos]))
                            {
                                // Builds the delivery chain if no earlier field created it.
                                EnsureDeliveryAddressBGR(deliveries, i);

                                deliveries[i].Shipment.Delivery.DeliveryAddress.CitySubdivisionName = new UBL21.CitySubdivisionNameType() { Value = valores[pos] };
                            }
                            break;

                        case "PROVINCIA_BGR":
                            if (!string.IsNullOrEmpty(valores[pos]))
                            {
                                EnsureDeliveryAddressBGR(deliveries, i);
                                deliveries[i].Shipment.Delivery.DeliveryAddress.CityName = new UBL21.CityNameType() { Value = valores[pos] };
                            }
                            break;
                        case "DEPARTAMENTO_BGR":
                            if (!string.IsNullOrEmpty(valores[pos]))
                            {
                                EnsureDeliveryAddressBGR(deliveries, i);
                                deliveries[i].Shipment.Delivery.DeliveryAddress.CountrySubentity = new UBL21.CountrySubentityType() { Value = valores[pos] };
                            }
                            break;
                        case "DISTRITO_BGR":
                            if (!string.IsNullOrEmpty(valores[pos]))
                            {
                                EnsureDeliveryAddressBGR(deliveries, i);
                                deliveries[i].Shipment.Delivery.DeliveryAddress.District = new UBL21.DistrictType() { Value = valores[pos] };
                            }
                            break;
                        case "CODIGO_PAIS_BGR":
                            if (!string.IsNullOrEmpty(valores[pos]))
                            {
                                EnsureDeliveryAddressBGR(deliveries, i);
                                // An existing Country is reused, but its IdentificationCode is
                                // replaced on each value, with fixed ISO 3166-1 list attributes.
                                if (deliveries[i].Shipment.Delivery.DeliveryAddress.Country == null) deliveries[i].Shipment.Delivery.DeliveryAddress.Country = new UBL21.CountryType();
                                deliveries[i].Shipment.Delivery.DeliveryAddress.Country.IdentificationCode = new UBL21.IdentificationCodeType();
                                deliveries[i].Shipment.Delivery.DeliveryAddress.Country.IdentificationCode.Value = valores[pos];
                                deliveries[i].Shipment.Delivery.DeliveryAddress.Country.IdentificationCode.listID = "ISO 3166-1";
                                deliveries[i].Shipment.Delivery.DeliveryAddress.Country.IdentificationCode.listAgencyName = "United Nations Economic Commission for Europe";
                                deliveries[i].Shipment.Delivery.DeliveryAddress.Country.IdentificationCode.listName = "Country";
                            }
                            break;
                    }
                }


            }
            // Null slots are copied too, so the list holds one entry per record, null where no
            // field had a value.
            deliveriesListReturn.AddRange(deliveries);


            return deliveriesListReturn;
        }

        /// <summary>
        /// Creates each missing link of deliveries[i].Shipment.Delivery.DeliveryAddress and leaves
        /// existing ones in place, so calling it once per field keeps what earlier fields wrote for
        /// the same record. i must be a valid index into deliveries.
        /// </summary>
        private static void EnsureDeliveryAddressBGR(UBL21.DeliveryType[] deliveries, int i)
        {
            if (deliveries[i] == null) deliveries[i] = new UBL21.DeliveryType();
            if (deliveries[i].Shipment == null) deliveries[i].Shipment = new UBL21.ShipmentType();
            if (deliveries[i].Shipment.Delivery == null) deliveries[i].Shipment.Delivery = new UBL21.DeliveryType();
            if (deliveries[i].Shipment.Delivery.DeliveryAddress == null) deliveries[i].Shipment.Delivery.DeliveryAddress = new UBL21.AddressType();
        }

        /// <summary>
        /// Returns null for a null or empty amount; otherwise wraps the amount, parsed with the
        /// ToDecimal extension, as a TaxAmount tagged with the TipoMoneda currency. A parse failure
        /// reaches the caller, since the catch only rethrows.
        /// </summary>
        protected UBL21.TaxTotalType GetImporteTotalTributo(string valor)
        {
            try
            {
                UBL21.TaxTotalType resultUBLTax = null;
                if (!string.IsNullOrEmpty(valor))
                {

                    resultUBLTax = new UBL21.TaxTotalType() { TaxAmount = new UBL21.TaxAmountType() };
                    resultUBLTax.TaxAmount.Value = valor.ToDecimal();
                    resultUBLTax.TaxAmount.currencyID = TipoMoneda;
                }

                return resultUBLTax;
            }
            catch (Exception)
            {
                throw;
            }
        }



        /// <summary>
        /// Builds legend notes, storing the LEYENDA_CATALOGO value as languageLocaleID and the
        /// VALOR_CODIGO_SUNAT value as the note text at the same index; returns null, not an empty
        /// list, when no non-empty legend code is found.
        /// </summary>
        protected List<UBL21.NoteType> GetDatosLeyenda(Constantes.SECCIONES_SUNAT seccion)
        {
            try
            {
                FiltrarListas(seccion.ToString(), out mapeosSeccion, out camposSUNATSeccion);

                List<UBL21.NoteType> rtn = null;
                var notasPorIndice = new Dictionary<int, UBL21.NoteType>();

                foreach (var campoSUNAT in camposSUNATSeccion)
                {

                    var errores = new CampoSUNATErrores();
                    // A record count of 0 is passed instead of the section's count; the loop bound
                    // comes from the length of the returned list.
                    var valStrList = GetValoresCampoSUNAT(0, mapeosSeccion, campoSUNAT, ref errores, false);

                    // Only a null list is skipped here; errores is not consulted in this method.
                    if (valStrList == null) continue;

                    for (int i = 0; i < valStrList.Count; i++)
                    {
                        switch (campoSUNAT.Campo)
                        {
                            case "LEYENDA_CATALOGO":
                                if (!valStrList[i].IsNullOrEmpty())
                                {
                                    rtn = rtn ?? new List<UBL21.NoteType>();
                                    // The note at index i is shared by both fields through
                                    // notasPorIndice, so whichever field is read second completes
                                    // the same object already placed in rtn.
                                    if (!notasPorIndice.ContainsKey(i)) notasPorIndice[i] = new UBL21.NoteType();
                                    notasPorIndice[i].languageLocaleID = valStrList[i];
                                    // Example: codes [A, B] and texts [x, y] give two notes, A
                                    // with x and B with y; an empty code at index 1 leaves note 1
                                    // out of rtn even when its text is set.
                                    rtn.Add(notasPorIndice[i]);
                                }
                                break;
                            case "VALOR_CODIGO_SUNAT":
                                if (!valStrList[i].IsNullOrEmpty())
                                {
                                    // Pairs by record index with the note of the same legend code,
                                    // in either mapping order. A value whose code is empty is not
                                    // returned.
                                    if (!notasPorIndice.ContainsKey(i)) notasPorIndice[i] = new UBL21.NoteType();
                                    notasPorIndice[i].Value = valStrList[i];
                                }
                                break;
                        }
                    }

                }
                return rtn;


            }
            catch (Exception)
            {
                throw;
            }
        }



        /// <summary>
        /// Builds one PaymentTermsType per record and collects installment counts as FDPC header
        /// properties on additionalDocumentInfo; returns null when the section has no records.
        /// </summary>
        protected UBL21.PaymentTermsType[] FillDatosFormaDePago(AdditionalDocumentInformation additionalDocumentInfo,  Constantes.SECCIONES_SUNAT seccion)
        {

            FiltrarListas(seccion.ToString(), out mapeosSeccion, out camposSUNATSeccion);
            var cantidadRegistros = GetCantidadRegistros(mapeosSeccion, camposSUNATSeccion);

            if (cantidadRegistros == 0) return null;

            // Entries are created on demand below, so a record with no non-empty value in any
            // field stays null.
            UBL21.PaymentTermsType[] paymentTermsArr = new global::UBL21.PaymentTermsType[cantidadRegistros];

            // Holds the FDPC properties until every field is read; they are attached to the header
            // after the loop.
            List<AdditionalDocumentInformationHeaderAdditionalProperty> additionalPropertytList = new List<AdditionalDocumentInformationHeaderAdditionalProperty>();
            foreach (var campoSUNAT in camposSUNATSeccion)
            {
                var errores = new CampoSUNATErrores();
                var valores = GetValoresCampoSUNAT(cantidadRegistros, mapeosSeccion, campoSUNAT, ref errores, false);
                // A field with no values is skipped; one with value errors is reported in Errores
                // and skipped for all records.
                if (valores.Count == 0) continue;

                if (errores.Count > 0)
                {
                    Errores.AddRange(errores);
                    continue;
                }

                var i = 0;
                while (i < cantidadRegistros)
                {
                    var pos = i;
                    // A single value fills every record's entry, as in the other sections.
                    if (valores.Count < cantidadRegistros) pos = 0;
                    // An empty value leaves this record untouched for this field; otherwise the
                    // record's entry is created on first use, whichever field comes first.
                    if (valores[pos].IsNullOrEmpty()) { i++; continue; }
                    if (paymentTermsArr[i] == null) paymentTermsArr[i] = new UBL21.PaymentTermsType();
                    switch (campoSUNAT.Campo)
                    {
                        case "INDICADOR":
                            paymentTermsArr[i].ID = new UBL21.IDType() { Value = valores[pos] };
                            break;
                        case "TIPO":
                            paymentTermsArr[i].PaymentMeansID = new UBL21.PaymentMeansIDType() { Value = valores[pos] };
                            break;
                        case "MONTO_NETO_PENDIENTE":
                            if (string.IsNullOrEmpty(valores[pos])) break;
                            // The amount object is reused if present, so only its value is
                            // replaced and a currency already set stays.
                            if (paymentTermsArr[i].Amount == null) paymentTermsArr[i].Amount = new UBL21.AmountType1();
                            paymentTermsArr[i].Amount.Value = valores[pos].ToDecimal();
                            break;
                        case "TIPO_DE_MONEDA":
                            // The currency is set only on an amount created earlier, so
                            // MONTO_NETO_PENDIENTE must be mapped before TIPO_DE_MONEDA;
                            // GetMonedaCurrencyCode turns the mapped value into the currency
                            // attribute.
                            if (paymentTermsArr[i].Amount == null) break;
                            paymentTermsArr[i].Amount.currencyID = GetMonedaCurrencyCode(valores[pos]);
                            break;
                        case "FECHA_DE_PAGO":
                            // SUNATDateToDateTime converts the mapped date text; a failure there
                            // is not caught in this method.
                            paymentTermsArr[i].PaymentDueDate = new UBL21.PaymentDueDateType() { Value = valores[pos].SUNATDateToDateTime() };
                            break;
                        case "CANTIDAD_CUOTAS":
                                // One property is added per record with a non-empty value, so a
                                // single value shared by 3 records yields 3 FDPC entries with the
                                // same value.
                                additionalPropertytList.Add(new AdditionalDocumentInformationHeaderAdditionalProperty()
                                {
                                    ID = "FDPC",
                                    Value = valores[pos],
                                });
                                break;
                    }
                    i++;
                }
                
            }
            
            if (additionalPropertytList.Count > 0)
            {
                // Header and its AdditionalProperty array must be non-null whenever FDPC entries
                // exist, since Length is read. Existing properties are kept and the FDPC entries
                // appended after them; an empty array is replaced by the new entries.
                additionalDocumentInfo.Header.AdditionalProperty = additionalDocumentInfo.Header.AdditionalProperty.Length > 0 ?
                    additionalDocumentInfo.Header.AdditionalProperty.Concat(additionalPropertytList.ToArray())
                        .ToArray() :
                    additionalPropertytList.ToArray();
            }

            // Entries for records with no non-empty value remain null in the returned array.
            return paymentTermsArr;
        }
    }
}
