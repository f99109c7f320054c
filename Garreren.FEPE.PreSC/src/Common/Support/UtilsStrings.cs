using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net.Mail;

using System.IO;

using Common.Support;

namespace Common.Support
{
    /// <summary>
    /// String, number, date and file helpers for building and checking UBL documents. Parsing
    /// follows the current culture unless a method says otherwise.
    /// </summary>
    public static class UtilsStrings
    {
        public const string NA = "*** N/A ***";
        public const string SIN_MAPEO = "*** campo no mapeado ***";
        const string DiscountIndicator = "DES";
        const string ChargeIndicator = "CAR";

        #region Getters de strings

        /// <summary>
        /// Left-pads with zeros to largo characters, so Fill0(7, 3) gives "007". A number already
        /// longer than largo is returned whole and never truncated.
        /// </summary>
        public static string Fill0(this int numero, int largo)
        {
            return UtilsStrings.replicate("0", largo - numero.ToString().Length) + numero.ToString();
        }
        public static string Fill0(this Int64 numero, int largo)
        {
            return UtilsStrings.replicate("0", largo - numero.ToString().Length) + numero.ToString();
        }

        /// <summary>
        /// Builds the string by repeated concatenation. A zero or negative count gives an empty
        /// string.
        /// </summary>
        public static string replicate(string ch, int veces)
        {
            String r = string.Empty;
            for (int i = 0; i < veces; i++)
                r = r + ch;
            return r;
        }
        public static string replicate(char ch, int cant)
        {
            string strResultado = string.Empty;
            for (int i = 0; i < cant; i++)
                strResultado += ch.ToString();
            return strResultado;
        }
        /// <summary>
        /// Retorna como entero un valor pasado como string. Elimina los blancos de adelante y atrás, 
        /// por lo que "      15      " ==> 15, "      -15      " ==> -15
        /// </summary>
        /// <param name="entero">Cadena a convertir a entero</param>
        public static int ToInt(this string entero)
        {
            int retVal;
            // Trim needs a non-null string. TryParse uses the current culture, so a leading sign
            // is allowed and grouping separators are rejected.
            if (!Int32.TryParse(entero.Trim(), out retVal))
                throw new Exception("Error al convertir la cadena '" + entero + "' a número entero. Dato recibido: [" + entero + "]");
            return retVal;
        }

        /// <summary>
        /// Convierte una cadena de caracteres a un número double. Quita ciertos caracteres 
        /// enlistados para convertir la cadena correctamente
        /// </summary>
        /// <param name="doble">Cadena a convertir</param>
        /// <returns></returns>
        public static double ToDouble(string doble)
        {
            string retVal = string.Empty;
            // Both '.' and ',' become the current culture's decimal separator because
            // Double.TryParse below parses with that culture. A value with grouping separators,
            // such as 1,234.5, therefore ends up with two separators and throws.
            doble = UtilsStrings.FixDecimalPoint(doble);
            for (int i = 0; i < doble.Length; i++)
            {
                //quitamos los caracteres de formateo de números
                char ch = doble[i];
                // Only digits, signs and separators are kept, so "$ 12.50" parses as 12.5.
                if ((ch >= '0' && ch <= '9') || (ch == '-' || ch == '.' || ch == ','))
                    retVal += new string(ch, 1);
            }
            double dblRetVal;
            if (!Double.TryParse(retVal, out dblRetVal))
                throw new Exception("Error al convertir la cadena '" + doble + "' a número decimal doble. Dato recibido: [" + doble + "]");
            return dblRetVal;
        }

        /// <summary>
        /// Treats '.' and ',' as the same mark and rewrites both to the current culture's decimal
        /// separator.
        /// </summary>
        public static string FixDecimalPoint(string strNumber)
        {
            string decsep = System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;
            return strNumber.Trim().Replace(".", decsep).Replace(",", decsep);
        }

        /// <summary>
        /// decimalPlaces counts the characters after the first separator: "12.345" gives 3 and "12"
        /// gives 0.
        /// </summary>
        public static string FixDecimalPoint(string strNumber, out int decimalPlaces)
        {
            string decsep = System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;
            string strTemp = strNumber.Trim().Replace(".", decsep).Replace(",", decsep);
            int temp = strTemp.IndexOf(decsep);
            decimalPlaces = (temp == -1 ? 0 : strTemp.Length - (temp + 1));
            return strTemp;
        }

        public static decimal ToDecimal(this string strDecimal)
        {
            // Blank or null returns zero before FixDecimalPoint, which needs a non-null string.
            if (string.IsNullOrWhiteSpace(strDecimal))
                return decimal.Zero;
            else
            {
                strDecimal = UtilsStrings.FixDecimalPoint(strDecimal);
                decimal decRetVal;
                if (!decimal.TryParse(strDecimal, out decRetVal))
                    throw new Exception("Error al convertir a tipo decimal el string " + strDecimal);
                return decRetVal;
            }
        }
        /// <summary>
        /// Parses, rounds to decimales places, then fixes the scale of the result at decimales. For
        /// example, "12.5" with decimales 3 has one place, so the factor is 1.00 and the result
        /// prints as 12.500.
        /// </summary>
        public static decimal ToDecimal(this string strDecimal, short decimales)
        {
            int decPlaces = 0;
            strDecimal = UtilsStrings.FixDecimalPoint(strDecimal, out decPlaces);
            // The factor always equals one and only its scale differs, so multiplying by it adds
            // trailing zeros without changing the value. When the text already has as many places
            // as asked or more, the factor stays 1 and Round alone sets the scale. Differences
            // above 6 get no padding.
            decimal factorCorreccion = decimal.One;
            switch (decimales - decPlaces)
            {
                case 1:
                    factorCorreccion = new decimal(10, 0, 0, false, 1);
                    break;
                case 2:
                    factorCorreccion = new decimal(100, 0, 0, false, 2);
                    break;
                case 3:
                    factorCorreccion = new decimal(1000, 0, 0, false, 3);
                    break;
                case 4:
                    factorCorreccion = new decimal(10000, 0, 0, false, 4);
                    break;
                case 5:
                    factorCorreccion = new decimal(100000, 0, 0, false, 5);
                    break;
                case 6:
                    factorCorreccion = new decimal(1000000, 0, 0, false, 6);
                    break;
                default:
                    factorCorreccion = decimal.One;
                    break;
            }
            // Only empty or blank text reaches this branch, because FixDecimalPoint has already
            // called Trim, which needs a non-null string. The zero keeps the requested scale, such
            // as 0.00 for two places.
            if (string.IsNullOrWhiteSpace(strDecimal))
                switch (decimales)
                {
                    case 1:
                        return new decimal(0, 0, 0, false, 1);
                    case 2:
                        return new decimal(0, 0, 0, false, 2);
                    case 3:
                        return new decimal(0, 0, 0, false, 3);
                    case 4:
                        return new decimal(0, 0, 0, false, 4);
                    case 5:
                        return new decimal(0, 0, 0, false, 5);
                    case 6:
                        return new decimal(0, 0, 0, false, 6);
                    default:
                        return decimal.Zero;
                }
            decimal decRetVal;
            if (!decimal.TryParse(strDecimal, out decRetVal))
                throw new Exception("Error al convertir a tipo decimal el string " + strDecimal);
            // ToEven rounds halves to the even digit: 2.345 becomes 2.34 and 2.355 becomes 2.36.
            return decimal.Round(decRetVal, decimales, MidpointRounding.ToEven) * factorCorreccion;
        }


        /// <summary>
        /// Parses with the current culture as it stands, without ToDecimal's '.'/',' rewriting, so
        /// that culture's grouping separators are accepted.
        /// </summary>
        public static decimal ToDecimalFormattedString(string strDecimalFormatted)
        {
            if (string.IsNullOrWhiteSpace(strDecimalFormatted))
                return decimal.Zero;
            else
            {
                decimal decRetVal;
                if (!decimal.TryParse(strDecimalFormatted, out decRetVal))
                    throw new Exception("Error al convertir a tipo decimal el string " + strDecimalFormatted);
                return decRetVal;
            }
        }

        /// <summary>
        /// Esta función convierte la fecha de UBL en una fecha completa
        /// .NET dato recibido: 2009-01-30
        /// datos devueltos: new DateTime(2009, 01, 30, 0, 0, 0, 0)
        /// </summary>
        /// <param name="fechaUBL">String con la fecha de UBL</param>
        /// <returns></returns>
        public static DateTime SUNATDateToDateTime(this string fechaUBL)
        {
            DateTime fecha;
            string errMsgSd = "No se puedo convertir la fecha UBL recibida (" + fechaUBL + ") en una fecha correcta";
            // The length check allows only ten characters, as in 2009-01-30. The parse uses the
            // current culture, so any ten-character date that culture accepts also passes.
            if (fechaUBL.Length != 10)
                throw new Exception(errMsgSd);
            if (!DateTime.TryParse(fechaUBL, out fecha))
                throw new Exception(errMsgSd);
            return fecha;
        }

        /// <summary>
        /// yyyy-MM-dd, for example 2009-01-30.
        /// </summary>
        public static string SQLDate(DateTime fecha)
        {
            return UtilsStrings.Fill0(fecha.Year, 4) + "-"
                 + UtilsStrings.Fill0(fecha.Month, 2) + "-"
                 + UtilsStrings.Fill0(fecha.Day, 2);
        }
        /// <summary>
        /// yyyyMMdd, for example 20090130.
        /// </summary>
        public static string Fecha(DateTime fecha)
        {
            return UtilsStrings.Fill0(fecha.Year, 4) + UtilsStrings.Fill0(fecha.Month, 2) + UtilsStrings.Fill0(fecha.Day, 2);
        }
        /// <summary>
        /// 24-hour HHmm with no separator, so 09:05 gives "0905".
        /// </summary>
        public static string Hora(DateTime fecha)
        {
            return UtilsStrings.Fill0(fecha.Hour, 2) + UtilsStrings.Fill0(fecha.Minute, 2);
        }

        /// <summary>
        /// HHmmss followed by milliseconds in three digits, for example "093015007".
        /// </summary>
        public static string HoraLarga(DateTime fecha)
        {
            return UtilsStrings.Fill0(fecha.Hour, 2) + UtilsStrings.Fill0(fecha.Minute, 2) + UtilsStrings.Fill0(fecha.Second, 2) + UtilsStrings.Fill0(fecha.Millisecond, 3);
        }

        /// <summary>
        /// Returns the whole string when longitud exceeds its length.
        /// </summary>
        public static string Left(string entrada, int longitud)
        {
            if (longitud <= entrada.Length)
                return entrada.Substring(0, longitud);
            return entrada;
        }

        /// <summary>
        /// Takes the last longitud characters, or the whole string when it is shorter.
        /// </summary>
        public static string Right(string entrada, int longitud)
        {
            if (longitud <= entrada.Length)
                return entrada.Substring(entrada.Length - longitud, longitud);
            return entrada;
        }

        public static string ArmarStringNumeroFactura(int idTipoComprobante,int puntoVenta, int numero)
        {
            return ArmarStringNumeroFactura(idTipoComprobante, puntoVenta, numero, false);
        }
        /// <summary>
        /// Type 1, point of sale 3 and number 125 give "A000300000125", or "A 0003-00000125" with
        /// separators. A type outside the switch gives no letter prefix.
        /// </summary>
        public static string ArmarStringNumeroFactura(int idTipoComprobante,int puntoVenta, int numero, bool conSeparadores)
        {
            //PRE: puntoVenta tiene que ser un número con hasta 4 dígitos (0-9999)
            //PRE: numero tiene que ser un número con hasta 8 dígitos (0-99999999)
            string strSeparador = string.Empty;
            string strGuion = string.Empty;
            if (conSeparadores)
            {
                strSeparador = " ";
                strGuion = "-";
            }
            string TipoFactura = string.Empty;
            switch (idTipoComprobante)
            {
                case 1:
                case 2:
                case 3:
                    TipoFactura = "A";
                    break;
                case 4:
                case 5:
                    TipoFactura = "C";
                    break;
                case 6:
                case 7:
                case 8:
                    TipoFactura = "B";
                    break;
                case 19://Factura de E Cancha
                case 20://Nota de credito E Cancha
                case 21://Nota de Debito E Cancha
                    TipoFactura = "E";
                    break;
            }
            return TipoFactura + strSeparador + UtilsStrings.Fill0(puntoVenta, 4) + strGuion + UtilsStrings.Fill0(numero,8);
        }

        #endregion

        #region Validadores de Strings

        /// <summary>
        /// Valida un código de barras EAN13. Si el parámetro no cumple con el formato de EAN13, devuelve 
        /// una cadena vacía. Si el número pasado es numérico, y cumple con la cantidad de dígitos de EAN13 
        /// y el dígito de control es correcto, entonces devuelve el mismo número pasado como parámetro.
        /// </summary>
        /// <param name="ean13"></param>
        /// <returns></returns>
        public static string EAN13(string ean13)
        {
            ean13 = ean13.Trim();
            if (ean13.Length != 13)
                return string.Empty;
            long ean13Number;
            // A failed parse does not return here. Non-digit text goes on, and the Int32.Parse
            // calls below throw FormatException.
            if (Int64.TryParse(ean13, out ean13Number))
            {
                if (ean13Number.ToString().Length != 13)
                    return string.Empty;    //los ceros a la izquierda son significativos, por lo que no es correcto
            }
            int digitoControl = Int32.Parse(ean13.Substring(12));
            // Weights alternate 3 and 1, starting with 3 at the rightmost of the first twelve
            // digits. For 4006381333931 the weighted sum is 89, and (10 - 9) % 10 = 1 matches the
            // last digit.
            bool multiplicaPor3 = true;
            string prod = ean13.Substring(0, 12);
            int suma = 0;
            for (int i = prod.Length - 1; i >= 0; i--)
            {
                int digito = Int32.Parse(prod.Substring(i, 1));
                if (multiplicaPor3)
                    digito = digito * 3;
                multiplicaPor3 = !multiplicaPor3;
                suma += digito;
            }
            int tmp = suma % 10;
            tmp = (10 - tmp) % 10;  //si tmp es 10, entonces tmp = (10 -10) % 10
            if (tmp != digitoControl)
                return string.Empty;
            return ean13;
        }

        /// <summary>
        /// Needs eleven digits, one of the listed two-digit prefixes, and a mod-11 check digit over
        /// the first ten digits with weights 5432765432. For 20123456786 the sum is 148, 148 % 11 =
        /// 5, and 11 - 5 = 6 matches the last digit.
        /// </summary>
        public static bool ValidarCUIT(string cuit)
        {
            cuit = cuit.Trim();
            if (cuit.Length != 11)
                return false;
            long lCuit;
            if (!Int64.TryParse(cuit, out lCuit))
                return false;
            if (lCuit < 20000000000)
                return false;
            int clase = Int32.Parse(cuit.Substring(0, 2));
            if (clase != 20 && clase != 23 && clase != 24 && clase != 27 && clase != 30 && clase != 33 && clase != 34)
                return false;
            decimal digitoControl = decimal.Parse(cuit.Substring(10, 1));
            decimal digitoValidador = decimal.Zero;
            decimal[] numsValidadores = { 5, 4, 3, 2, 7, 6, 5, 4, 3, 2 };
            decimal totalDigitoValidador = decimal.Zero;
            for (int i = 0; i < 10; i++)
                totalDigitoValidador += decimal.Parse(cuit.Substring(i, 1)) * numsValidadores[i];
            decimal valAux1 = System.Math.Floor(totalDigitoValidador % 11);
            decimal valAux2 = 11 - valAux1;
            if (valAux2 == 10) digitoValidador = decimal.Zero;
            if (valAux2 == 11) digitoValidador = decimal.Zero;
            if (valAux2 < 10) digitoValidador = valAux2;
            if (digitoValidador != digitoControl)
                return false;
            return true;
        }

        /// <summary>
        /// Valida la sintaxis de una dirección de correo electrónico
        /// </summary>
        public static bool ValidarEMail(string email)
        {
            // Only FormatException is caught. A null or empty address makes the MailAddress
            // constructor throw other exception types, and those reach the caller.
            try
            {
                MailAddress address = new MailAddress(email);
                return true;
            }
            catch (FormatException)
            {
                return false;
            }
        }
         

        /// <summary>
        /// Retorna el contenido de una cadena de caracteres con aquellos caracteres que están
        /// comprendidos dentro del rango que recibe por parámetro
        /// </summary>
        /// <param name="str">Cadena de caracteres a analizar</param>
        /// <param name="desde">Caracter inferior válido</param>
        /// <param name="hasta">Caracter superior válido</param>
        /// <returns>Cadena de caracteres con aquellos caracteres que están comprendidos 
        /// dentro del rango que recibe por parámetro. Si algún caracter no está comprendido en el
        /// rango, se lo quita de la cadena.</returns>
        public static string filtrarContenido(string str, char desde, char hasta)
        {
            // Both bounds are inclusive, so '0'..'9' keeps only digits.
            StringBuilder strResultado = new StringBuilder();
            for (int i = 0; i < str.Length; i++)
            {
                char c = char.Parse(str.Substring(i, 1));
                if (desde <= c && c <= hasta)
                    strResultado.Append(c.ToString());
            }
            return strResultado.ToString();
        }

        /// <summary>
        /// With positivo true, only characters found in lista are kept. With false, they are
        /// removed.
        /// </summary>
        public static string filtrarContenido(string str, string lista, bool positivo)
        {
            StringBuilder strResultado = new StringBuilder();
            for (int i = 0; i < str.Length; i++)
            {
                char c = char.Parse(str.Substring(i, 1));
                if (positivo)
                {
                    if (lista.IndexOf(c) != -1)
                        strResultado.Append(c.ToString());
                }
                else
                {
                    if (lista.IndexOf(c) == -1)
                        strResultado.Append(c.ToString());
                }
            }
            return strResultado.ToString();
        }

        /// <summary>
        /// Función para wrappear caracteres en una cadena manteniendo el último 
        /// caracter como el último completo (en lugar de cortar la palabra por la mitad)
        /// </summary>
        /// <param name="paragraph">Cadena de caracteres a wrappear</param>
        /// <param name="maxChars">Cantidad máxima de caracteres por línea</param>
        /// <returns>Cadena de caracteres a insertar</returns>
        public static string TraerPalabras(string renglon, int maxChars)
        {
            //¿entra toda en una línea?
            if (renglon.Length <= maxChars)
                return renglon;
            //no entra todo en una línea
            string retVal = renglon.Substring(0, maxChars);
            // Returns only the first line. "hola mundo feliz" with maxChars 12 is cut to "hola
            // mundo f", then backs up to the last space and gives "hola mundo". When the first
            // maxChars characters contain no space, the word is cut at maxChars.
            if (!retVal.EndsWith(" "))
                if (renglon.Substring(maxChars, 1) != " ")
                {	//no hay una división de palabra exacta
                    //cortar la cadena en el último caracter igual a " "
                    int pos = retVal.LastIndexOf(" ");
                    if (pos > -1)
                        retVal = retVal.Substring(0, pos);
                }
            return retVal.Trim();
        }

        /// <summary>
        /// Dada un campo en formato alfaCUIT, separa el tipo de subindice del campo
        /// Ej. Entrada: "Comprador[CAE]" ==> Devuelve de la función"Comprador" + calificador recibido "CAE"
        /// Ej. Entrada: "VendedorDireccion[POR][4] ==> Devuelve de la función"VendedorDireccion" + calificador "POR" + subindice 4
        /// </summary>
        public static string getSegmento(string segConSubindice, out string calificador, out int subindice)
        {
            // "VendedorDireccion[POR][4]" splits into "VendedorDireccion", "POR]" and "4]". Text
            // without '[' takes the else branch and throws IndexOutOfRangeException, and a
            // subscript that is not an integer throws FormatException.
            string[] arr = segConSubindice.Split('[');
            if (arr.Length == 2)
            {   //x[subindice]
                calificador = string.Empty;
                subindice = Int32.Parse(arr[1].Replace("]", ""));
            }
            else
            {   //x[calificador][subindice]
                calificador = arr[1].Replace("]", "");
                subindice = Int32.Parse(arr[2].Replace("]", ""));
            }
            return arr[0];
        }

        public static System.Text.Encoding GetFileEncoding(string srcFile)
        {
            // *** Detect byte order mark if any - otherwise assume default
            System.Text.Encoding enc = System.Text.Encoding.Default;
            // Reads at most five bytes, and a shorter file leaves the rest as zero. Only a
            // recognised byte order mark changes the result. Otherwise Encoding.Default, the
            // system ANSI code page, is returned.
            byte[] buffer = new byte[5];
            FileStream file = new FileStream(srcFile, FileMode.Open, FileAccess.Read);
            file.Read(buffer, 0, 5);
            file.Close();

            if (buffer[0] == 0xef && buffer[1] == 0xbb && buffer[2] == 0xbf)
                enc = System.Text.Encoding.UTF8;
            else if (buffer[0] == 0xfe && buffer[1] == 0xff)
                enc = System.Text.Encoding.Unicode;
            else if (buffer[0] == 0 && buffer[1] == 0 && buffer[2] == 0xfe && buffer[3] == 0xff)
                enc = System.Text.Encoding.UTF32;
            else if (buffer[0] == 0x2b && buffer[1] == 0x2f && buffer[2] == 0x76)
                enc = System.Text.Encoding.UTF7;
            return enc;
        }

        /// <summary>
        /// Convierte una cadena de caracteres a un arreglo de bytes en UTF-8, para retenerlo para 
        /// su posterior envío a SUNAT (Web Service de UBL 2.0)
        /// </summary>
        /// <param name="str">Cadena de caracteres a convertir</param>
        /// <returns>Arreglo de bytes UTF-8</returns>
        public static byte[] GetBytesUBL(string str)
        {
            // Uses Constantes.UBL_ENCODING, the encoding Serialize and GZipCompress use, so the
            // bytes match the serialized XML.
            return Constantes.UBL_ENCODING.GetBytes(str);
        }

        /// <summary>
        /// Devuelve un array de bytes fuente encodeado como UTF-16 a un string c#.
        /// Cada carácter UTF-16 es compuesto por 2 bytes del array fuente
        /// </summary>
        /// <param name="bytes">Arreglo de bytes en UTF-16</param>
        /// <returns>Cadena de caracteres (double byte)</returns>
        public static string GetString(byte[] bytes)
        {
            // Copies the raw bytes into chars in the machine's byte order, two bytes per char. An
            // odd byte count makes BlockCopy throw ArgumentException, since the char array holds
            // one byte less.
            char[] chars = new char[bytes.Length / 2];
            Buffer.BlockCopy(bytes, 0, chars, 0, bytes.Length);
            return new string(chars);
        }

        public static bool IsNullOrEmpty(this string str)
        {
            if (string.IsNullOrEmpty(str))
                return true;
            if (str.Trim() == string.Empty)
                return true;
            return false;
        }

        /// <summary>
        /// Also true for any text that parses to zero under the current culture, such as "0.00".
        /// Text that does not parse counts as not empty.
        /// </summary>
        public static bool IsNullOrEmptyOrZero(string str)
        {
            if (IsNullOrEmpty(str)) return true;
            decimal valor;
            if (decimal.TryParse(str, out valor))
                if (valor == decimal.Zero) return true;
            return false;
        }
        #endregion

        #region Validadores generales de datos

        /// <summary>
        /// Checkea si un valor se encuentra en determinada lista de valores
        /// </summary>
        /// <param name="valor">Valor a checkear</param>
        /// <param name="lista">Lista de valores donde chequear</param>
        /// <returns>Devuelve true si el valor pasado por parámetro se encuentra presente en la lista
        /// Devuelve false si el valor pasado por parámetro no se encuentra presente en la lista</returns>
        public static bool ValueIsInList(int valor, int[] lista)
        {
            foreach (int i in lista)
                if (i == valor) return true;
            return false;
        }

        /// <summary>
        /// Validador general de campos para el archivo UBL
        /// </summary>
        public static List<string> UBLFieldChecker(string valor, string formato)
        {
            List<String> lstErr = new List<string>();
            string strDescripcion = string.Empty;

            // The exact codes A, N and An check a single character. Other codes fall to default,
            // where prefixes are tested from most to least specific. "an.." and "an(" must come
            // before "an", and "n.." and "n(" before "n", or Int32.Parse would meet the dots or
            // parenthesis and throw. An unrecognised format yields no errors.
            switch (formato)
            {
                    //v. Abreviaturas de formatos http://www.xml.org.ar/archivos/+noticias/gtfacturaelectronica/AAnexosJurisdiccionesVersion1dot4dot3.pdf
                case "A":
                    strDescripcion = "un caracter alfabético";
                    // An empty value passes the length test, and then char.IsLetter throws
                    // ArgumentOutOfRangeException. The same holds for N and An.
                    if (valor.Length > 1) lstErr.Add(UBLFieldChecker_FormatError("longitud", formato, valor, strDescripcion));
                    else if (!char.IsLetter(valor, 0)) lstErr.Add(UBLFieldChecker_FormatError("contenido", formato, valor, strDescripcion));
                    break;
                case "N":
                    strDescripcion = "un caracter numérico";
                    if (valor.Length > 1) lstErr.Add(UBLFieldChecker_FormatError("longitud", formato, valor, strDescripcion));
                    else if (!char.IsDigit(valor, 0)) lstErr.Add(UBLFieldChecker_FormatError("contenido", formato, valor, strDescripcion));
                    break;
                case "An":
                    strDescripcion = "un carácter alfanumérico";
                    if (valor.Length > 1) lstErr.Add(UBLFieldChecker_FormatError("longitud", formato, valor, strDescripcion));
                    else if (!char.IsLetterOrDigit(valor, 0))
                        lstErr.Add(UBLFieldChecker_FormatError("contenido", formato, valor, strDescripcion));
                    break;
                default:
                    // ** an..n
                    /*
                     * Alfanumérico N caracteres (n=cantidad)
                     * */
                    if (formato.StartsWith("an.."))
                    {
                        int longitud = Int32.Parse(formato.Substring(4));
                        strDescripcion = "hasta " + longitud.ToString() + " caracter/es alfanuméricos";
                        if (valor.Length > longitud) lstErr.Add(UBLFieldChecker_FormatError("longitud", formato, valor, strDescripcion));
                    // ** an(m,n)
                    }
                    else if (formato.StartsWith("an("))
                    {
                        // "an(3,10)" gives a minimum of 3 and a maximum of 10.
                        string strFormato = formato.Substring(3).Replace(")", "");
                        string[] formatos = strFormato.Split(',');
                        int longitudMin = Int32.Parse(formatos[0]);
                        int longitudMax = Int32.Parse(formatos[1]);
                        strDescripcion = "desde " + longitudMin.ToString() + " hasta " + longitudMax.ToString() + " caracter/es alfanuméricos";
                        if ((valor.Length < longitudMin) || (valor.Length > longitudMax)) lstErr.Add(UBLFieldChecker_FormatError("longitud", formato, valor, strDescripcion));
                    }
                    else if (formato.StartsWith("an"))
                    {
                        int longitud = Int32.Parse(formato.Substring(2));
                        strDescripcion = longitud.ToString() + " caracter/es alfanuméricos";
                        if (valor.Length != longitud) lstErr.Add(UBLFieldChecker_FormatError("longitud", formato, valor, strDescripcion));
                    }
                    else if (formato.StartsWith("a.."))
                    {
                        int intCarMax = Int32.Parse(formato.Substring(3));
                        strDescripcion = "hasta " + intCarMax.ToString() + " caracter/es alfabéticos";
                        if (valor.Length > intCarMax) lstErr.Add(UBLFieldChecker_FormatError("longitud", formato, valor, strDescripcion));
                        // Each offending character adds its own message, so one value can produce
                        // several identical errors.
                        for (int i = 0; i < valor.Length; i++)
                            if (!char.IsLetter(valor, i)) lstErr.Add(UBLFieldChecker_FormatError("contenido", formato, valor, strDescripcion));
                    }
                    else if (formato.StartsWith("n.."))
                    {
                        int intCarMax = Int32.Parse(formato.Substring(3));
                        strDescripcion = "hasta " + intCarMax.ToString() + " caracter/es numéricos";
                        if (valor.Length > intCarMax) lstErr.Add(UBLFieldChecker_FormatError("longitud", formato, valor, strDescripcion));
                        for (int i = 0; i < valor.Length; i++)
                            if (!char.IsDigit(valor, i)) lstErr.Add(UBLFieldChecker_FormatError("contenido", formato, valor, strDescripcion));
                    }
                    else if (formato.StartsWith("n("))
                    {
                        string strFormato = formato.Substring(2).Replace(")", "");
                        string[] formatos = strFormato.Split(',');
                        int longitudMin = Int32.Parse(formatos[0]);
                        int longitudMax = Int32.Parse(formatos[1]);
                        strDescripcion = "desde " + longitudMin.ToString() + " hasta " + longitudMax.ToString() + " caracter/es alfanuméricos";
                        if ((valor.Length < longitudMin) || (valor.Length > longitudMax)) lstErr.Add(UBLFieldChecker_FormatError("longitud", formato, valor, strDescripcion));
                        for (int i = 0; i < valor.Length; i++)
                            if (!char.IsDigit(valor, i)) lstErr.Add(UBLFieldChecker_FormatError("contenido", formato, valor, strDescripcion));
                    }
                    else if (formato.StartsWith("n"))
                    {
                        int intCarMax = Int32.Parse(formato.Substring(1));
                        strDescripcion = intCarMax.ToString() + " caracter/es numéricos";
                        if (valor.Length != intCarMax) lstErr.Add(UBLFieldChecker_FormatError("longitud", formato, valor, strDescripcion));
                        for (int i = 0; i < valor.Length; i++)
                            if (!char.IsDigit(valor, i)) lstErr.Add(UBLFieldChecker_FormatError("contenido", formato, valor, strDescripcion));
                    }
                    else if (formato.StartsWith("d("))
                    {
                        string strFormato = formato.Substring(2).Replace(")", "");
                        string[] formatos = strFormato.Split(',');
                        int caracteresMayores = Int32.Parse(formatos[0]);
                        int decimales = Int32.Parse(formatos[1]);
                        // With "d(5,2)", "123.45" passes and "123.456" fails on length. ".5" or
                        // "5." is reported as an incomplete value. The dot is removed before the
                        // digit check, so it does not count as a bad character.
                        if (valor.Contains("."))
                        {
                            string[] campos = valor.Split(new char[] { '.' });
                            if (campos[0].Length == 0 || campos[1].Length == 0)
                                lstErr.Add("Valor entero o decimal incorrecto: " + valor);
                            strDescripcion = "Hasta " + caracteresMayores.ToString() + " caracter/es númericos y hasta " + decimales.ToString() + " números decimales";
                            if (campos[0].Length > caracteresMayores || campos[1].Length > decimales) lstErr.Add(UBLFieldChecker_FormatError("longitud", formato, valor, strDescripcion));
                            valor = valor.Replace(".", "");
                        }
                        else
                        {
                            strDescripcion = "Hasta " + caracteresMayores.ToString() + " caracter/es númericos y hasta " + decimales.ToString() + " números decimales";
                            if (valor.Length > caracteresMayores) lstErr.Add(UBLFieldChecker_FormatError("longitud", formato, valor, strDescripcion));
                        }
                        for (int i = 0; i < valor.Length; i++)
                            if (!char.IsDigit(valor, i)) lstErr.Add(UBLFieldChecker_FormatError("contenido", formato, valor, strDescripcion));
                    }
                    break;
            }
            return lstErr;
        }

        /// <summary>
        /// Returns an empty string for any tipo other than "longitud" or "contenido".
        /// </summary>
        static string UBLFieldChecker_FormatError(string tipo, string formato, string valor, string descripcion)
        {
            string strRetVal = string.Empty;
            switch (tipo)
            {
                case "longitud":
                    strRetVal = "La longitud del valor recibido no se corresponde con el formato especificado por la norma [" + formato + " = " + descripcion + "]. Dato recibido: [" + valor + "] - Longitud: " + valor.Length.ToString();
                    break;
                case "contenido":
                    strRetVal = "El valor valor recibido no se corresponde con el formato especificado por la norma [" + formato + " = " + descripcion + "]. Dato recibido: [" + valor + "]";
                    break;
            }
            return strRetVal;
        }

        /// <summary>
        /// Only "YYYY-MM-DD" is checked, and other formats return no errors. The parse uses the
        /// current culture, so any date text it accepts passes, not only that layout.
        /// </summary>
        internal static List<string> SUNATFieldChecker(string valor, string formato)
        {
            List<String> lstErr = new List<string>();
            
            switch (formato)
            {
                case "YYYY-MM-DD":
                    DateTime fecha;
                    if (!DateTime.TryParse(valor, out fecha))
                        lstErr.Add(UBLFieldChecker_FormatError("contenido", formato, valor, "Fecha válida"));
                    break;
            }
            return lstErr;
        }
        #endregion

        #region Funciones generales de archivos de texto

        /// <summary>
        /// Comprime el string recibido como entrada. Devuelve un array de bytes, el cuál tiene el string de entrada
        /// comprimido mediante GZip. Usa UTF-8 como codificación de los caracteres compuestos.
        /// </summary>
        /// <param name="data">String a comprimir</param>
        /// <returns>Array de bytes comprimido a partir del string recibido</returns>
        public static byte[] GZipCompress(string data)
        {
            System.IO.MemoryStream ms = new System.IO.MemoryStream();
            System.IO.Compression.GZipStream zipStream = new System.IO.Compression.GZipStream(ms, System.IO.Compression.CompressionMode.Compress);
            StreamWriter writer = new StreamWriter(zipStream, Constantes.UBL_ENCODING);
            writer.Write(data);
            // Closing the writer also closes the gzip and memory streams, which writes the gzip
            // trailer. ToArray must come after this, and it still works on a closed MemoryStream.
            writer.Close();
            byte[] ret = ms.ToArray();
            writer.Close();
            zipStream.Close();
            ms.Close();
            return ret;
        }

        public static byte[] ReadAndCompressFile(string path)
        {
            byte[] input = File.ReadAllBytes(path);
            using (MemoryStream output = new MemoryStream())
            {
                // leaveOpen is true so output stays usable. Disposing the gzip stream at the end
                // of this block writes the trailer before ToArray.
                using (System.IO.Compression.GZipStream stream = new System.IO.Compression.GZipStream(output, System.IO.Compression.CompressionMode.Compress, true))
                {
                    stream.Write(input, 0, input.Length);
                }
                return output.ToArray();
            }
        }
        
        /// <summary>
        /// Descomprime un array de bytes
        /// </summary>
        /// <param name="zippedData">Datos comprimidos</param>
        /// <returns>Data descomprimida</returns>
        public static string GZipDecompress(byte[] zippedData)
        {
            string unziped = string.Empty;
            MemoryStream ms = new MemoryStream(zippedData);
            System.IO.Compression.GZipStream zip = new System.IO.Compression.GZipStream(ms, System.IO.Compression.CompressionMode.Decompress);
            // Decodes with Constantes.UBL_ENCODING, so the input must have been compressed from
            // text in that encoding, as GZipCompress does.
            StreamReader reader = new StreamReader(zip, Constantes.UBL_ENCODING);
            unziped = reader.ReadToEnd();
            reader.Close();
            zip.Close();
            ms.Close();
            return unziped;
        }

        internal static string[] SplitRegistroDelimiter(string renglon, string separador, string chApertura, string chCierre)
        {
            // Strips chApertura from the start and chCierre from the end by length only, without
            // checking them, then splits on close + separator + open. With "[", "]" and ",",
            // "[a],[b]" gives a and b. A line shorter than both marks throws.
            string CORTE = chCierre + separador + chApertura;
            string r = renglon.Substring(chApertura.Length);
            r = r.Substring(0, r.Length - chCierre.Length);
            return r.Split(new string[] { CORTE }, StringSplitOptions.None);
        }

        public static string ToCommaSeparatedList(List<string> list, string quote)
        {
            // A null or empty list gives an empty string. a and b with quote "'" give 'a','b'.
            // Quotes inside values are not escaped.
            if (list == null || list.Count == 0) return string.Empty;
            string strRetorno = string.Empty;
            string strComa = string.Empty;
            foreach (string str in list)
            {
                strRetorno += strComa + quote + str + quote;
                strComa = ",";
            }
            return strRetorno;
        }

        #endregion

        #region Validación de documentos de identificacion del Perú

        /// <summary>
        /// Método que valida un documento de identificación de Perú (RUC).
        /// Extraído desde el ejemplo de web services de SUNAT (validation.zip)
        /// </summary>
        /// <param name="numero"></param>
        /// <returns></returns>
        public static bool ValidarDocumentoPeru(string numero)
        {
            // Hyphens are removed first. Eleven characters are checked as a RUC, where a total of
            // 10 gives the check digit 0 and a total of 11 gives 1. Shorter values compare the
            // last character through one of the conversion tables.
            if (!String.IsNullOrEmpty(numero))
            {
                numero = numero.Replace("-", String.Empty);

                int total = 0;
                // Asigna el múltiplo correspondiente a cada posición.
                int[] factores = { 5, 4, 3, 2, 7, 6, 5, 4, 3, 2 };
                int len = numero.Length;
                // Obtiene los números como tal, elimina el último número.
                string sinDigitoVerificador = numero.Substring(0, len - 1);
                // Obtiene la cantidad de elementos en los factores.
                int tamanoFactores = sinDigitoVerificador.Length;
                // Obtiene la diferencia con el primer factor,
                // Sirve para después poder comenzar en el último número para multiplicar
                // correctamente, ej. finalRUC = 10612516134, check = 4, factores = 5432765432
                int diferenciaFactor = factores.Length - tamanoFactores;

                // Factors are right-aligned: with nine characters, the eight leading digits use
                // the last eight factors, 3,2,7,6,5,4,3,2.
                for (int i = tamanoFactores - 1; i >= 0; i--)
                {
                    total += ((sinDigitoVerificador[i] - '0') * factores[i + diferenciaFactor]);
                }

                // Módulo 11
                total = 11 - total % 11;

                // Si es un Número 11, el total será 0
                if (total == 11) { total = 0; }

                // El dígito verificador es el último número (por ejemplo el 4 en 10612516134)
                char verificador = Char.ToUpperInvariant(numero[len - 1]);

                // Si hay 11 números, es un RUC.
                if (len == 11) { return (total == 0 ? 1 : total % 10).Equals(verificador - '0'); }
                // Si el último dígito es un número (para validar el DNI)
                if (Char.IsDigit(verificador))
                {
                    // Tabla de conversión (caso número)
                    char[] reglasNumero = { '6', '7', '8', '9', '0', '1', '1', '2', '3', '4', '5' };
                    // After the mapping above, total lies in 0..10, so it always indexes inside
                    // these eleven-entry tables.
                    return verificador.Equals(reglasNumero[total]);
                }
                // Si el último dígito es una letra (para validar el DNI de extranjeros)
                if (Char.IsLetter(verificador))
                {
                    // Tabla de conversión (caso letra)
                    char[] reglasLetra = { 'K', 'A', 'B', 'C', 'D', 'E', 'F', 'G', 'H', 'I', 'J' };
                    return verificador.Equals(reglasLetra[total]);
                }
            }
            return false;
        }

        #endregion

        public static string ReadFileContent(string path)
        {
            string cadena;
            try
            {
                // *** Use Default of Encoding.Default (Ansi CodePage)
                Encoding enc = GetFileEncoding(path);
                StreamReader sr = new StreamReader(path, enc);
                cadena = sr.ReadToEnd();
                sr.Close();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return cadena;
        }

        /// <summary>
        /// Any failure, including null content, is rethrown as ApplicationException carrying only
        /// the original message.
        /// </summary>
        public static string Base64Encode(byte[] content)
        {
            try
            {
                return Convert.ToBase64String(content);
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Error en Base64Encode: " + ex.Message);
            }
        }

        /// <summary>
        /// Text that is not valid Base64 is rethrown as ApplicationException carrying only the
        /// original message.
        /// </summary>
        public static byte[] Base64Decode(string content)
        {
            try
            {
                return Convert.FromBase64String(content);
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Base64Decode: " + ex.Message);
            }
        }

        /// <summary>
        /// Transforma el string que identifica el indicador de crédito o debito y lo traduce a un booleano
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool ParseChargeIndicator(string value)
        {
            // The comparison is exact and case-sensitive. Only "CAR" gives true, and "DES", any
            // other text or null give false.
            switch (value)
            {
                case DiscountIndicator: return false;
                case ChargeIndicator: return true;
                default: return false;
            }
        }
    }
}
